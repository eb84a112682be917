// Stand-in for the application server behind the IKNmPargtWCF contract, which can't be had here.
// It keeps what the calls send in memory and answers from it, so that the library's jobs can run.
namespace KNmPargtServer {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Threading;
    using KNmPargtBD.ServiceReference;


    /// <summary>
    /// OBJETIVO                : Servicio de prueba con una instancia por sesión.
    /// FECHA DE CREACION       : Diciembre/13/2026.
    /// NOMBRE DE LA FORMA      : KNmPargtService
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmPargtService : IKNmPargtWCF {

        /// <summary>
        /// A session whose last call is older than this is aborted at its next call.
        /// </summary>
        public static double IdleSeconds = 60;

        // The delta packets are the server's data: every session sees them.
        static readonly SortedDictionary<string, object> packets = new SortedDictionary<string, object>();

        DateTime lastCall;
        string user;
        string company;
        readonly Dictionary<string, object> executedParams = new Dictionary<string, object>();

        public static ServiceHost Open(int port) {
            ServiceHost host = new ServiceHost(typeof(KNmPargtService));
            host.AddServiceEndpoint(typeof(IKNmPargtWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/KNmPargtWCF");
            host.Open();
            return host;
        }

        static string Text(object value) {
            if (value == null) return "null";
            if (value is byte[]) return "byte[" + ((byte[])value).Length + "]";
            if (value is object[]) return "{" + string.Join(", ", ((object[])value).Select(Text)) + "}";
            return value.ToString();
        }

        void Enter(string call, params object[] args) {
            Console.WriteLine(call + "(" + string.Join(", ", args.Select(Text)) + ")");
            DateTime now = DateTime.Now;
            if (lastCall != DateTime.MinValue && (now - lastCall).TotalSeconds > IdleSeconds) {
                OperationContext.Current.Channel.Abort();
                throw new FaultException("La sesión estuvo inactiva más de " + IdleSeconds + " segundos");
            }
            lastCall = now;
            if (user == null && call != "ProgramLogin") {
                throw new FaultException("La sesión no ha ingresado: llame primero a ProgramLogin");
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Enter("ProgramLogin", pDataIN);
            string name = pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string password = pDataIN.Length > 1 ? pDataIN[1] as string : null;
            pDataOUT = new object[0];
            pStError = string.IsNullOrEmpty(name) ? "Falta el usuario" : string.IsNullOrEmpty(password) ? "Falta la contraseña" : "";
            if (pStError != "") {
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            Enter("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (packets) {
                packets[ProviderName] = Delta;
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
            Enter("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            object packet;
            lock (packets) {
                if (!packets.TryGetValue(ProviderName, out packet)) {
                    throw new FaultException("Proveedor desconocido: " + ProviderName);
                }
            }
            RecsOut = 1;
            return packet;
        }

        public object AS_DataRequest(string ProviderName, object[] Data) {
            Enter("AS_DataRequest", ProviderName, Data);
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames() {
            Enter("AS_GetProviderNames");
            lock (packets) {
                return string.Join(",", packets.Keys);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            Enter("AS_GetParams", ProviderName, OwnerData);
            object value;
            executedParams.TryGetValue(ProviderName, out value);
            return value;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            Enter("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            Enter("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            executedParams[ProviderName] = Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT) {
            Enter("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor() {
            Enter("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg) {
            Enter("ActualizarSalidas", pStCodProg);
            Console.WriteLine("Salidas del programa " + pStCodProg + " actualizadas para " + user);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
            Enter("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)(company + "/" + p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN) {
            Enter("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN) {
            Enter("AsignaEmpresa", pDataIN);
            company = Text(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Enter("EjecutarSQL", pDataIN);
            pDataOUT = pDataIN;
            pStError = pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string) ? "Falta la sentencia SQL" : "";
            return pStError == "" ? 0 : 1;
        }
    }

    class Program {
        static void Main(string[] args) {
            KNmPargtService.IdleSeconds = double.Parse(args[1]);
            KNmPargtService.Open(int.Parse(args[0]));
            Console.WriteLine("KNmPargtWCF en net.tcp://localhost:" + args[0] + "/KNmPargtWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
