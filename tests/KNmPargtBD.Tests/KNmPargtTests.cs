/*
 * Runs the KNmPargt client against an in-process KNmPargtServer service and checks what each call
 * returns or throws. ServerFixture opens one host on a free loopback port with a three-second idle
 * limit and captures Console output in a StringWriter. xUnit shares that fixture, and its host,
 * across all tests in KNmPargtTests, and each test logs in with its own client through Connect.
 * Packets stored by AS_ApplyUpdates stay in the server's static table for the whole run, so the
 * tests use distinct provider names.
 */
namespace KNmPargtBD.Tests {
    using System;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using System.Threading;
    using KNmPargtServer;
    using Xunit;

    public class ServerFixture : IDisposable {
        public readonly int Port;
        public readonly StringWriter Console = new StringWriter();
        readonly ServiceHost host;

        public ServerFixture() {
            // Port 0 lets the system choose a free port; the listener stops at once so the service
            // can bind that number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Each idle test's 3500 millisecond sleep passes this three-second limit, so the
            // server aborts the session at the next call.
            KNmPargtService.IdleSeconds = 3;
            // The full name is needed because the field Console hides System.Console; the redirect
            // is process-wide and comes before Open so the server's output lands in the writer.
            System.Console.SetOut(Console);
            host = KNmPargtService.Open(Port);
        }

        public void Dispose() {
            host.Abort();
        }
    }

    public class KNmPargtTests : IClassFixture<ServerFixture> {
        /// <summary>
        /// Client-side text for a timed-out call that it does not retry; the test expects it right
        /// after the exception's type name.
        /// </summary>
        const string Inactivity = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        readonly ServerFixture server;

        public KNmPargtTests(ServerFixture server) {
            this.server = server;
        }

        KNmPargt Connect() {
            KNmPargt cliente = new KNmPargt();
            cliente.Set_Appserver("localhost:" + server.Port, "KNmPargtWCF");
            object dataOut;
            string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "secreto" }, out dataOut, out error));
            return cliente;
        }

        [Fact]
        public void ProgramLogin_GivesUserOrWhatIsMissing() {
            using (KNmPargt cliente = Connect()) {
                object dataOut;
                string error;
                // A second login on the same session replaces the user, whose name comes back as
                // dataOut's only element.
                Assert.Equal(0, cliente.ProgramLogin(new object[] { "luis", "clave" }, out dataOut, out error));
                Assert.Equal(new object[] { "luis" }, (object[])dataOut);
                Assert.Equal(1, cliente.ProgramLogin(new object[] { "luis", "" }, out dataOut, out error));
                Assert.Equal("Falta la contraseña", error);
                // A bare string where the array belongs is expected to surface as a COMException,
                // not a result code.
                Assert.Throws<COMException>(() => cliente.ProgramLogin("luis", out dataOut, out error));
            }
        }

        [Fact]
        public void Generic_SendsDBNullAsOneEmptyString() {
            using (KNmPargt cliente = Connect()) {
                object dataOut;
                // DBNull.Value is expected to reach the server as one empty string, so the echo
                // has length 1.
                Assert.Equal(1, cliente.Generic(DBNull.Value, out dataOut));
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_GivesServerClock() {
            using (KNmPargt cliente = Connect()) {
                Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidas_ReachesServer() {
            using (KNmPargt cliente = Connect()) {
                cliente.ActualizarSalidas("NMSALI01");
                // The writer holds output of every test, so only containment is checked.
                Assert.Contains("Salidas del programa NMSALI01 actualizadas para ana", server.Console.ToString());
            }
        }

        [Fact]
        public void AsignaEmpresa_SetsCompanyOfBuscarPathProgramaArreglo() {
            using (KNmPargt cliente = Connect()) {
                cliente.AsignaEmpresa(new object[] { "EMP7" });
                object dataOut;
                cliente.BuscarPathProgramaArreglo(new object[] { "NMPARGT", "NMNOMIN" }, "", "A", "ana", out dataOut);
                // Paths are company, slash, program and .exe, so EMP7 and NMPARGT give
                // EMP7/NMPARGT.exe.
                Assert.Equal(new object[] { "EMP7/NMPARGT.exe", "EMP7/NMNOMIN.exe" }, (object[])dataOut);
            }
        }

        [Fact]
        public void GenerarRMT_SendsArray() {
            using (KNmPargt cliente = Connect()) {
                Assert.Equal(3, cliente.GenerarRMT(new object[] { "2026", 12, "RMT" }));
            }
        }

        [Fact]
        public void EjecutarSQL_AnswersOrReportsError() {
            using (KNmPargt cliente = Connect()) {
                object dataOut;
                string error;
                Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 1", 5 }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 1", 5 }, (object[])dataOut);
                Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Falta la sentencia SQL", error);
            }
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecordsGivesPacketBack() {
            using (KNmPargt cliente = Connect()) {
                object ownerData = null, parametros = DBNull.Value;
                int errors, recs;
                // The server returns null; the client is expected to hand it back as DBNull.Value.
                Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("dspAplica", new byte[] { 1, 2, 3 }, 0, out errors, ref ownerData));
                Assert.Equal(0, errors);
                Assert.Equal(new byte[] { 1, 2, 3 }, cliente.AS_GetRecords("dspAplica", -1, out recs, 0, null, ref parametros, ref ownerData));
                // The DBNull.Value sent as Params is expected back as an empty string, though the
                // server never sets it.
                Assert.Equal("", parametros);
            }
        }

        [Fact]
        public void OtherAppServerCalls_ReachServer() {
            using (KNmPargt cliente = Connect()) {
                object ownerData = "od", parametros = 42;
                int errors;
                cliente.AS_ApplyUpdates("dspNombres", 7, 0, out errors, ref ownerData);
                Assert.Contains("dspNombres", ((string)cliente.AS_GetProviderNames()).Split(','));
                cliente.AS_Execute("dspNombres", "UPDATE", ref parametros, ref ownerData);
                Assert.Equal(42, cliente.AS_GetParams("dspNombres", ref ownerData));
                Assert.Equal("a,1", cliente.AS_DataRequest("dspNombres", new object[] { "a", 1 }));
                // DBNull.Value travels as one empty string, and joining {""} gives "", just as
                // {"a", 1} gives "a,1".
                Assert.Equal("", cliente.AS_DataRequest("dspNombres", DBNull.Value));
                Assert.Equal(new byte[] { 9 }, cliente.AS_RowRequest("dspNombres", new byte[] { 9 }, 1, ref ownerData));
            }
        }

        [Fact]
        public void ServerFault_ReachesCallerWithItsMessage() {
            using (KNmPargt cliente = Connect()) {
                object parametros = "", ownerData = null;
                int recs;
                COMException ex = Assert.Throws<COMException>(() => cliente.AS_GetRecords("dspNinguno", -1, out recs, 0, "", ref parametros, ref ownerData));
                Assert.Equal("Proveedor desconocido: dspNinguno", ex.Message);
            }
        }

        [Fact]
        public void IdleSession_RetryingCallsLogInAgainOthersReportInactivity() {
            using (KNmPargt cliente = Connect()) {
                object ownerData = null, parametros = "", dataOut;
                string error;
                int errors, recs;
                cliente.AS_ApplyUpdates("dspReconecta", "paquete", 0, out errors, ref ownerData);
                // The private field com holds the current channel; it is read now so its state can
                // be checked after the drop.
                FieldInfo com = typeof(KNmPargt).GetField("com", BindingFlags.NonPublic | BindingFlags.Instance);
                ICommunicationObject dropped = (ICommunicationObject)com.GetValue(cliente);
                Thread.Sleep(3500);
                // The server aborts the idle session, yet this call is expected to log in again
                // and retry; the packet survives in the static table.
                Assert.Equal("paquete", cliente.AS_GetRecords("dspReconecta", -1, out recs, 0, "", ref parametros, ref ownerData));
                // The channel used before the drop is expected to end Closed.
                Assert.Equal(CommunicationState.Closed, dropped.State);
                Thread.Sleep(3500);
                Assert.Equal(0, cliente.EjecutarSQL(new object[] { "SELECT 3" }, out dataOut, out error));
                Assert.Equal(new object[] { "SELECT 3" }, (object[])dataOut);
                Thread.Sleep(3500);
                // Generic is not retried, so after the third idle gap it reports inactivity.
                COMException ex = Assert.Throws<COMException>(() => cliente.Generic(new object[] { "x" }, out dataOut));
                Assert.Matches("^System\\.[\\w.]*Exception" + Inactivity + "$", ex.Message);
            }
        }

        [Fact]
        public void Dispose_ClosesChannelAlsoAfterDroppedSession() {
            KNmPargt cliente = Connect();
            cliente.Dispose();
            // Calls after Dispose are expected to fail with a message naming
            // ObjectDisposedException.
            COMException ex = Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
            Assert.StartsWith("System.ObjectDisposedException", ex.Message);
            cliente = Connect();
            // Past the idle limit the server aborts this session, so Generic fails, and the final
            // Dispose must still succeed.
            Thread.Sleep(3500);
            object dataOut;
            Assert.Throws<COMException>(() => cliente.Generic(new object[] { "x" }, out dataOut));
            cliente.Dispose();
        }
    }
}
