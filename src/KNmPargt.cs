/*
 * Exposes a COM-visible object that forwards each call to a WCF service channel held in the field
 * com. Set_Appserver builds that channel from two strings and must be called first; until then com
 * is null, so every call fails with a COMException naming NullReferenceException. ProgramLogin
 * keeps its input so InicializaServer can rebuild the channel from the stored strings, log in
 * again with the same data, and let a caller retry its operation once. Methods differ in which
 * transport errors trigger that retry: some retry on both communication errors and timeouts, some
 * only on communication errors, and the rest never retry. All other failures surface to the COM
 * caller as COMException. Dispose closes the current channel, or aborts it if it has faulted.
 */
namespace KNmPargtBD {
    using System;
    using Midas;
    using KactusDiscovery;    
    using System.Runtime.InteropServices;
    using KNmPargtBD.ServiceReference;
    using System.ServiceModel;
    

    /// <summary>
    /// OBJETIVO                : Cliente COM que delega las operaciones en el servicio WCF.
    /// FECHA DE CREACION       : Agosto/18/2015.
    /// NOMBRE DE LA FORMA      : KNmPargtBD
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("38C374E2-7907-4DB5-8451-31DCABE7FBA7")]
    [ProgId("KNmPargtBD.KNmPargt")]
    [ComVisible(true)]
    public class KNmPargt : IKNmPargt, Midas.IAppServer, IDisposable {
        
        //Variable Web Service
        IKNmPargtWCF com;
        /// <summary>
        /// Last input passed to ProgramLogin, replayed by InicializaServer after a reconnect; it is
        /// null until ProgramLogin has been called.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receives the output of the replayed login; nothing else reads it.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Together with g_valueB, the arguments of the last Set_Appserver call, kept so
        /// InicializaServer can build an equivalent channel.
        /// </summary>
        string g_valueA;
        string g_valueB;
        /// <summary>
        /// Fixed text placed after the exception type name when a transport error is not retried,
        /// so the COM caller sees the type plus this message instead of the WCF detail.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// OBJETIVO                : Crea el cliente COM.
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : KNmPargtBD
        /// </summary>
        public KNmPargt() {
        }
        
        /// <summary>
        /// OBJETIVO                : Inicializa el Server indicado
        /// FECHA DE CREACION       : Noviembre/26/2015.
        /// NOMBRE DE LA FORMA      : InicializaServer
        /// </summary>
        private void InicializaServer()
        {
            // Only a login result of 1 counts as failure here. ProgramLogin returns 0 on
            // communication errors and timeouts, so a replay that cannot reach the server returns
            // normally, and the caller's retry then fails on the new channel.
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) ==1)
	        {
    		    throw new COMException(g_Txterror);
    	    }
	     }

        public void Set_Appserver(string valueA, string valueB) {
            g_valueA = valueA;
            g_valueB = valueB;
            // This replaces the channel that every other method uses. Any call made after this
            // goes to the new channel; the old one, which may be dropped, is then aborted.
            IKNmPargtWCF anterior = com;
            // Only the channel is kept; the ServiceWrapper built from the two strings is not
            // stored.
            com =  new ServiceWrapper<IKNmPargtWCF>(valueA, valueB).Channel;
            if (anterior != null) {
                ((IClientChannel)anterior).Abort();
            }
        }

        /// <summary>
        /// Retries once after reconnecting on a communication error or a timeout. A null result is
        /// turned into DBNull.Value, which COM interop hands to the caller as a Null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            object parametro;
            try
            {
                parametro = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (parametro == null) {
                    return System.DBNull.Value;
                }
                return parametro;
            }
            catch (FaultException ex) {
                // FaultException derives from CommunicationException, so its catch must come
                // first; a fault raised by the service is reported, not retried.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                // The reconnect and the second call run inside this catch block, so an exception
                // they raise leaves the method as it is; the catch (Exception) below does not wrap
                // it.
                InicializaServer();
                parametro = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (parametro == null)
                {
                    return System.DBNull.Value;
                } 
                return parametro;
            }
            catch (TimeoutException) {
                InicializaServer();
                parametro = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (parametro == null)
                {
                    return System.DBNull.Value;
                }
                return parametro;
            }
            catch (Exception ex) {
                // The type name and the message are joined with no separator, for example
                // "System.InvalidCastException" followed directly by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Normalizes COM inputs before the call, because the service contract takes Params as
        /// object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
            if (CommandText == null)
            {
                CommandText = "";
            }          

            // DBNull becomes "", which the next step wraps, so a DBNull Params reaches the service
            // as a one-element array holding "".
            if (Params is DBNull)
            {
                Params = "";
            }

            object[] aParams;
            // An object[] is passed unchanged, and any other value is wrapped. For example, a
            // Params of 5 is sent as { 5 }.
            if (Params is object[] && !(Params is DBNull))
            {
                aParams = (object[]) Params;
            }
            else
            {
                aParams = new object[1];
                aParams[0] = Params;
            }

            object parametro;
            try {
                parametro = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                // After a successful call the caller's Params is always reset to ""; any values
                // the service writes back into aParams are not copied to it.
                Params = "";
                return parametro;
            }
            catch(FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                // Same single retry as AS_ApplyUpdates, but a null result is returned unchanged
                // rather than mapped to DBNull.
                InicializaServer();
                parametro = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                Params = "";
                return parametro;
            }            
            catch (TimeoutException) {
                InicializaServer();
                parametro = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aParams, ref OwnerData);
                Params = "";
                return parametro;
            }
            catch(Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        /// <summary>
        /// DBNull becomes { "" }. Any other value is cast to object[] outside the try, so a
        /// non-array value throws InvalidCastException straight to the caller, and null is passed
        /// on as null.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data) {
            object[] aData;
            if (!(Data is DBNull))
            {
                aData = (object[]) Data;
            }
            else
            {
                aData = new object[1];
                aData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, aData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                // This method and the next three retry once after a communication error, but a
                // timeout is reported through Message without retrying.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aData);
            }
            catch (TimeoutException ex) {
                // The type name and Message are joined with no space.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public object AS_GetProviderNames() {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                // Same reconnect-and-retry-once pattern as AS_DataRequest; an error from the retry
                // is not wrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try
            {
                // OwnerData is passed by reference, so values the service returns in it reach the
                // COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            try
            {
                // The request is forwarded as received; Row is not converted here.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);

            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) { 
            try {
                // This call is never retried; a communication error is reported with its own
                // message rather than Message.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {
            try {
                // The input is stored before the cast, so a later reconnect replays exactly what
                // the caller passed.
                g_data_in = p_data_in;
                // A value that is not an object[] fails this cast and reaches the caller as a
                // COMException carrying the cast error's message.
                object[] dIn = (object[])p_data_in;
                object[] dOut;
                int resultado = com.ProgramLogin(dIn, out dOut, out p_txtError);
                p_data_out = dOut;
                return resultado;
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch(CommunicationException ex) {
                // Transport failures do not throw: the caller gets 0, a boxed 0 in p_data_out and
                // the exception text in p_txtError. InicializaServer depends on this when it
                // replays the login.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex) {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex) {
                throw new COMException(ex.Message);
            }
        }
        
        public int Generic(object pDataIN, out object pDataOUT) {
            object[] dIn = null;
            // DBNull is sent as the one-element array { "" }; any other value must be an object[].
            if (pDataIN is DBNull)
            {
                dIn = new object[1];
                dIn[0] = "";
            }
            else
            {
                dIn = (object[])pDataIN;
            }
            
            try {
                object[] dOut;
                int resultado = com.Generic(dIn, out  dOut);
                pDataOUT = dOut;
                return resultado;
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                // Generic never retries; both transport errors are reported as the type name
                // followed by Message.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        
        public System.DateTime BuscarFechaServidor() {            
            try {
                // This method and those below separate the type name from the message with two
                // spaces and do not retry.
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                // For example, a lost connection produces
                // "System.ServiceModel.CommunicationException" followed by two spaces and the
                // inactivity message.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg) {
            try {
                // The code is forwarded unchanged.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try {
                // The cast sits inside the try, so a non-array argument becomes a COMException
                // whose text starts with System.InvalidCastException.
                object[] dIn = (object[])pArrPrograma;
                object[] dOut;
                com.BuscarPathProgramaArreglo(dIn, pStParams, pStTipUsua, pStCodUsua, out dOut);
                pDataOUT = dOut;
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN) {
            try {
                object[] dIn = (object[])pDataIN;
                // The service's integer result is returned as is.
                return com.GenerarRMT(dIn);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN) {
            try {
                object[] dIn = (object[])pDataIN;
                // The cast sits inside the try here too, so a bad argument becomes a COMException.
                com.AsignaEmpresa(dIn);
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex) {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        
        /// <summary>
        /// Retries once after reconnecting on both a communication error and a timeout, like
        /// AS_ApplyUpdates.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
            object[] dIn;
            object[] dOut;
            int resultado;
            try {
                dIn = (object[])pDataIN;
                resultado = com.EjecutarSQL(dIn, out dOut, out  pStError);
                pDataOUT = dOut;
                return resultado;
            }
            catch (FaultException ex) {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException) {
                InicializaServer();
                // The cast is repeated so the retry sends the same array on the new channel; an
                // exception from the reconnect or the retry is not wrapped.
                dIn = (object[])pDataIN;
                int reint = com.EjecutarSQL(dIn, out dOut, out  pStError);
                pDataOUT = dOut;
                return reint;
            }
            catch (TimeoutException) {
                InicializaServer();
                dIn = (object[])pDataIN;
                int reint = com.EjecutarSQL(dIn, out dOut, out  pStError);
                pDataOUT = dOut;
                return reint;
            }
            catch (Exception ex) {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        private void OnChannelFaulted(Object sender, EventArgs e)
        { }
        /// <summary>
        /// A faulted channel is aborted rather than closed, because WCF throws when Close is called
        /// on a faulted channel. Nothing happens if Set_Appserver was never called.
        /// </summary>
        public void Dispose() {
            if (com != null) {
                if (((IClientChannel)com).State == CommunicationState.Faulted) {
                    ((IClientChannel)com).Abort();
                } 
                else {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
