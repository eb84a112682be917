namespace KNmPargtBD {
    
    
    /// <summary>
    /// OBJETIVO                : Interfaz COM que expone las operaciones del servicio.
    /// FECHA DE CREACION       : Agosto/18/2015.
    /// NOMBRE DE LA FORMA      : KNmPargtClienteWCF
    /// </summary>
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    [System.Runtime.InteropServices.GuidAttribute("80593F43-35D9-439E-A22B-0FE096DDF191")]
    public interface IKNmPargt {
        
        /// <summary>
        /// OBJETIVO                : Realiza la función de conectarse al servidor indicado
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : Set_Appserver
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        
        /// <summary>
        /// OBJETIVO                : Realiza la función de logearse
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : ProgramLogin
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        
        /// <summary>
        /// OBJETIVO                : Realiza la función de retornar el DataSet.
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : Generic
        /// </summary>
        int Generic(object pDataIN, out object pDataOUT);
        
        /// <summary>
        /// OBJETIVO                : Busca la fecha del servidor
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : BuscarFechaServidor
        /// </summary>
        System.DateTime BuscarFechaServidor();
        
        /// <summary>
        /// OBJETIVO                : Actualizar Salidas
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : ActualizarSalidas
        /// </summary>
        void ActualizarSalidas(string pStCodProg);
        
        /// <summary>
        /// OBJETIVO                : Buscar Ruta de un programa por arreglo
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : BuscarPathProgramaArreglo
        /// </summary>
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        /// <summary>
        /// OBJETIVO                : Genera el RMT
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : GenerarRMT
        /// </summary>
        int GenerarRMT(object pDataIN);
        
        /// <summary>
        /// OBJETIVO                : Asignar Empresa.
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : AsignaEmpresa
        /// </summary>
        void AsignaEmpresa(object pDataIN);
        
        /// <summary>
        /// OBJETIVO                : Ejecutar sentencias SQL
        /// FECHA DE CREACION       : Agosto/18/2015.
        /// NOMBRE DE LA FORMA      : EjecutarSQL
        /// </summary>
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}

namespace KNmPargtBD.ServiceReference {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://kactus", ConfigurationName="ServiceReference.IKNmPargtWCF", SessionMode=System.ServiceModel.SessionMode.Required)]
    public interface IKNmPargtWCF {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_ApplyUpdates", ReplyAction="http://kactus/IKNmPargtWCF/AS_ApplyUpdatesResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_GetRecords", ReplyAction="http://kactus/IKNmPargtWCF/AS_GetRecordsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_DataRequest", ReplyAction="http://kactus/IKNmPargtWCF/AS_DataRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_DataRequest(string ProviderName, object[] Data);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_GetProviderNames", ReplyAction="http://kactus/IKNmPargtWCF/AS_GetProviderNamesResponse")]
        object AS_GetProviderNames();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_GetParams", ReplyAction="http://kactus/IKNmPargtWCF/AS_GetParamsResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_GetParams(string ProviderName, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_RowRequest", ReplyAction="http://kactus/IKNmPargtWCF/AS_RowRequestResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AS_Execute", ReplyAction="http://kactus/IKNmPargtWCF/AS_ExecuteResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/ProgramLogin", ReplyAction="http://kactus/IKNmPargtWCF/ProgramLoginResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/Generic", ReplyAction="http://kactus/IKNmPargtWCF/GenericResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int Generic(object[] pDataIN, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/BuscarFechaServidor", ReplyAction="http://kactus/IKNmPargtWCF/BuscarFechaServidorResponse")]
        System.DateTime BuscarFechaServidor();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/ActualizarSalidas", ReplyAction="http://kactus/IKNmPargtWCF/ActualizarSalidasResponse")]
        void ActualizarSalidas(string pStCodProg);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/BuscarPathProgramaArreglo", ReplyAction="http://kactus/IKNmPargtWCF/BuscarPathProgramaArregloResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/GenerarRMT", ReplyAction="http://kactus/IKNmPargtWCF/GenerarRMTResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int GenerarRMT(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/AsignaEmpresa", ReplyAction="http://kactus/IKNmPargtWCF/AsignaEmpresaResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        void AsignaEmpresa(object[] pDataIN);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://kactus/IKNmPargtWCF/EjecutarSQL", ReplyAction="http://kactus/IKNmPargtWCF/EjecutarSQLResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError);
    }
}
