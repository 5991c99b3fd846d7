/*
 * Drives a KNmRcpac against Stubs.AppServer, hosted in the same process, through
 * IRemoteDataService and Midas.IAppServer, and checks what reaches the server and what comes back.
 * The constructor reserves a free loopback port and opens the host on it, and Dispose disposes the
 * client and closes the host. Because xUnit builds a new instance for each test, no two tests
 * share a client or a host. The stub keeps provider rows and params in static dictionaries, so
 * data one test writes stays visible to later tests in the same process. Most tests start from
 * LoggedIn, because the stub faults any call that comes before a login on its session.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmRcpacBD.Tests
{
    /// <summary>
    /// Each test gets its own stand-in application server on a free port and a KNmRcpac that
    /// talks to it, as the desktop application would.
    /// </summary>
    public class KNmRcpacTests : IDisposable
    {
        int port;
        ServiceHost host;
        /// <summary>
        /// xUnit constructs the class anew for each test, so each test gets a fresh KNmRcpac;
        /// LoggedIn returns this same object.
        /// </summary>
        KNmRcpac server = new KNmRcpac();
        /// <summary>
        /// Null, as a COM caller's empty variant arrives.
        /// </summary>
        object ownerData;
        /// <summary>
        /// These only receive out values, which the tests read right after each call.
        /// </summary>
        int recsOut;
        int errorCount;

        public KNmRcpacTests()
        {
            // Port 0 lets the operating system choose a free port; the listener is stopped so that
            // the host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = Stubs.AppServer.Start(port);
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        /// <summary>
        /// Points the client at this test's host and logs in as ana, ignoring the result; the stub
        /// accepts any non-empty name.
        /// </summary>
        KNmRcpac LoggedIn()
        {
            object user;
            string error;
            server.Set_Appserver("localhost", port.ToString());
            server.ProgramLogin(new object[] { "ana", "clave" }, out user, out error);
            return server;
        }

        /// <summary>
        /// Reopening on the same port drops the client's session; the stub's static rows survive,
        /// but the new session has no login.
        /// </summary>
        void RestartHost()
        {
            host.Close();
            host = Stubs.AppServer.Start(port);
        }

        [Fact]
        public void ProgramLogin_ReturnsUserOrServerError()
        {
            object user;
            string error;
            server.Set_Appserver("localhost", port.ToString());
            // An empty name makes the stub return 1 with its error text; the second call shows
            // that the same client can still log in afterwards.
            Assert.Equal(1, server.ProgramLogin(new object[] { "", "" }, out user, out error));
            Assert.Equal("Usuario no informado", error);
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out user, out error));
            Assert.Equal(new object[] { "ana" }, user);
        }

        [Fact]
        public void AppServer_ReadsProviders()
        {
            Midas.IAppServer appServer = LoggedIn();
            object parameters = DBNull.Value;
            // Reading an unknown provider makes the stub create it empty, which is what puts it
            // among the provider names next.
            Assert.Equal(new object[0], appServer.AS_GetRecords("Cargos", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal(0, recsOut);
            // Contains rather than Equal, because the static dictionary also holds names from
            // other tests.
            Assert.Contains("Cargos", ((string)appServer.AS_GetProviderNames()).Split(','));
            // The stub stores Params as it receives them, so this expects DBNull.Value to arrive
            // as a one-element array that holds an empty string.
            Assert.Equal(new object[] { "" }, appServer.AS_GetParams("Cargos", ref ownerData));
            Assert.Equal("fila", appServer.AS_RowRequest("Cargos", "fila", 0, ref ownerData));
            Assert.Equal(new object[] { "dato" }, appServer.AS_DataRequest("Cargos", new object[] { "dato" }));
        }

        [Fact]
        public void AppServer_WritesRowsAndExecutes()
        {
            Midas.IAppServer appServer = LoggedIn();
            object delta = new object[] { new object[] { 1, "Ana" }, new object[] { 2, "Luis" } };
            // The stub returns null, so this expects the client to hand that back as DBNull.Value.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("Empleados", delta, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            object parameters = DBNull.Value;
            Assert.Equal(delta, appServer.AS_GetRecords("Empleados", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal(2, recsOut);
            appServer.AS_Execute("Empleados", "DELETE FROM EMPLEADOS", ref parameters, ref ownerData);
            // The stub copies CommandText into OwnerData, so the ref argument shows the text it
            // received.
            Assert.Equal("DELETE FROM EMPLEADOS", ownerData);
        }

        [Fact]
        public void Services_AnswerFromServer()
        {
            IRemoteDataService service = LoggedIn();
            object dataOut;
            string error;
            // The stub answers with DateTime.Now on this same machine, so a minute either side is
            // enough slack.
            Assert.InRange(service.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            service.ActualizarSalidas("NMRCPAC");
            service.AsignaEmpresa(new object[] { "01" });
            service.BuscarPathProgramaArreglo(new object[] { "NM" }, "p", "A", "ana", out dataOut);
            // The stub appends the company set by AsignaEmpresa after the program array, so this
            // result depends on AsignaEmpresa having run first on this session.
            Assert.Equal(new object[] { "NM", "01", "p", "A", "ana" }, dataOut);
            Assert.Equal(2, service.GenerarRMT(new object[] { "a", "b" }));
            Assert.Equal(1, service.Generic(new object[] { "x" }, out dataOut));
            Assert.Equal(new object[] { "x" }, dataOut);
            Assert.Equal(0, service.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
        }

        [Fact]
        public void DroppedConnection_ReconnectsAndReplaysLogin()
        {
            KNmRcpac server = LoggedIn();
            object parameters = DBNull.Value;
            object dataOut;
            string error;
            RestartHost();
            // Without a login, the fresh session's stub would fault, so each success here means
            // the client reopened the channel and a ProgramLogin ran on it.
            Assert.Equal(new object[0], server.AS_GetRecords("Reconexion", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            RestartHost();
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Reconexion", new object[] { "fila" }, 0, out errorCount, ref ownerData));
            RestartHost();
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }

        [Fact]
        public void ServerFault_ReachesCallerAsCOMException()
        {
            server.Set_Appserver("localhost", port.ToString());
            // No ProgramLogin has run, so the stub throws its FaultException; the test expects it
            // to surface as a COMException with the same text.
            COMException exception = Assert.Throws<COMException>(() => server.AsignaEmpresa(new object[] { "01" }));
            Assert.Contains("Log in first", exception.Message);
        }

        [Fact]
        public void Dispose_ClosesChannel()
        {
            KNmRcpac server = LoggedIn();
            server.Dispose();
            // After Dispose, the call is expected to fail with COMException rather than reconnect
            // as it does after a dropped connection.
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }

        [Fact]
        public void AS_GetRecords_SendsValueAndArrayParamsAndEmptyCommandText()
        {
            Midas.IAppServer appServer = LoggedIn();
            object parameters = 5;
            // The scalar 5 is expected to reach the stub as { 5 }, and the null CommandText as "",
            // which the stub echoes into ownerData.
            appServer.AS_GetRecords("Params", -1, out recsOut, 0, null, ref parameters, ref ownerData);
            Assert.Equal("", ownerData);
            Assert.Equal(new object[] { 5 }, appServer.AS_GetParams("Params", ref ownerData));
            parameters = new object[] { "A", 1 };
            // An object[] is expected to pass through unchanged.
            appServer.AS_GetRecords("Params", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            Assert.Equal(new object[] { "A", 1 }, appServer.AS_GetParams("Params", ref ownerData));
        }

        [Fact]
        public void DataRequestAndGeneric_SendDBNullAsEmptyString_AndRejectOtherValues()
        {
            KNmRcpac server = LoggedIn();
            object dataOut;
            // The stub echoes Data and pDataIN, so DBNull.Value is expected to arrive as { "" },
            // and Generic then returns its length, 1.
            Assert.Equal(new object[] { "" }, server.AS_DataRequest("Params", DBNull.Value));
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
            // Any other value that is not an array, here an int, is expected to throw
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => server.AS_DataRequest("Params", 5));
        }
    }
}
