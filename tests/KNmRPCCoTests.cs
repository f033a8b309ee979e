namespace KNmRPCCoBD.Tests
{
    using AppServer;
    using System;
    using System.Linq;
    using System.Net;
    using System.Net.NetworkInformation;
    using System.Net.Sockets;
    using System.Runtime.InteropServices;
    using System.ServiceModel;
    using Xunit;

    /// <summary>
    /// Drives KNmRPCCo as a COM caller does, against the stand-in server opened in-process.
    /// </summary>
    public class KNmRPCCoTests : IClassFixture<KNmRPCCoTests.Server>
    {
        public class Server : IDisposable
        {
            public string Port;
            private ServiceHost host;

            public Server()
            {
                // Binding port 0 makes the system pick a free port; the listener is stopped at
                // once so the service host can take that port.
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
                listener.Stop();
                host = Program.Open(Port);
            }

            /// <summary>
            /// Closes the host, which breaks every open connection, and opens it again.
            /// </summary>
            public void Restart()
            {
                host.Close();
                // The same port is reused so that KNmRPCCo objects already pointed at it can reach
                // the new host.
                host = Program.Open(Port);
            }

            public void Dispose()
            {
                host.Close();
            }
        }

        private Server server;
        private object dataOut;
        private string error;
        private object ownerData = null;

        public KNmRPCCoTests(Server server)
        {
            this.server = server;
        }

        /// <summary>
        /// The login result is ignored, so Connect("") returns an object whose login was refused,
        /// which the reconnect test relies on.
        /// </summary>
        private KNmRPCCo Connect(string user)
        {
            KNmRPCCo rpc = new KNmRPCCo();
            rpc.Set_Appserver("localhost", server.Port);
            rpc.ProgramLogin(new object[] { user }, out dataOut, out error);
            return rpc;
        }

        [Fact]
        public void CallBeforeSetAppserverIsComErrorNamingTheCause()
        {
            KNmRPCCo rpc = new KNmRPCCo();
            // Without Set_Appserver there is no channel, and the resulting NullReferenceException
            // reaches the caller as a COMException whose message begins with that type name.
            COMException exception = Assert.Throws<COMException>(() => rpc.AS_GetProviderNames());
            Assert.StartsWith("System.NullReferenceException", exception.Message);
        }

        [Fact]
        public void ProgramLoginReturnsTheUserOrTheRefusal()
        {
            KNmRPCCo rpc = new KNmRPCCo();
            rpc.Set_Appserver("localhost", server.Port);
            Assert.Equal(0, rpc.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal(1, rpc.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("The user is missing", error);
            server.Restart();
            // After the restart the old session is gone, and ProgramLogin reports this through a
            // return of 1 and a non-empty error instead of throwing.
            Assert.Equal(1, rpc.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ApplyUpdatesThenGetRecordsReturnsThePacket()
        {
            KNmRPCCo rpc = Connect("ana");
            int errorCount;
            int recsOut;
            Assert.Equal(DBNull.Value, rpc.AS_ApplyUpdates("records", new byte[] { 1, 2, 3 }, 0, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            foreach (object value in new object[] { 5, DBNull.Value })
            {
                object parameters = value;
                Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])rpc.AS_GetRecords("records", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                Assert.Equal(1, recsOut);
                Assert.Equal("", parameters);
            }
        }

        [Fact]
        public void OtherProviderCallsHandOnTheirArguments()
        {
            KNmRPCCo rpc = Connect("ana");
            int errorCount;
            rpc.AS_ApplyUpdates("provider-calls", new byte[] { 4 }, 0, out errorCount, ref ownerData);
            Assert.Contains("provider-calls", ((string)rpc.AS_GetProviderNames()).Split(';'));
            Assert.Equal(new byte[] { 4 }, (byte[])rpc.AS_GetParams("provider-calls", ref ownerData));
            Assert.Equal("row", rpc.AS_RowRequest("provider-calls", "row", 0, ref ownerData));
            object parameters = null;
            rpc.AS_Execute("provider-calls", "UPDATE t", ref parameters, ref ownerData);
            Assert.Equal("UPDATE t", parameters);
            Assert.Equal("", rpc.AS_DataRequest("provider-calls", DBNull.Value));
            Assert.Equal("a/b", rpc.AS_DataRequest("provider-calls", new object[] { "a", "b" }));
        }

        [Fact]
        public void EjecutarSQLRunsForTheUserAndCompany()
        {
            KNmRPCCo rpc = Connect("ana");
            rpc.AsignaEmpresa(new object[] { "07" });
            Assert.Equal(1, rpc.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // The 1 is the length of the input array, and the output shows the session's user and
            // company next to the statement.
            Assert.Equal(new object[] { "ana", "07", "SELECT 1" }, (object[])dataOut);
        }

        [Fact]
        public void GenericSendsAnArrayOrDBNullAsOneEmptyString()
        {
            KNmRPCCo rpc = Connect("ana");
            Assert.Equal(2, rpc.Generic(new object[] { "a", 2 }, out dataOut));
            Assert.Equal(new object[] { "a", 2 }, (object[])dataOut);
            Assert.Equal(1, rpc.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServersTime()
        {
            KNmRPCCo rpc = Connect("ana");
            // Server and test share one clock, so a minute either side leaves room for slow runs.
            Assert.InRange(rpc.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArregloAndGenerarRMTForwardTheirInput()
        {
            KNmRPCCo rpc = Connect("ana");
            rpc.BuscarPathProgramaArreglo(new object[] { "prog" }, "params", "tipo", "cod", out dataOut);
            Assert.Equal(new object[] { "prog", "params", "tipo", "cod" }, (object[])dataOut);
            Assert.Equal(3, rpc.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void ServiceFaultsReachTheCallerAsComErrors()
        {
            KNmRPCCo rpc = Connect("ana");
            Assert.Equal("The program code is empty", Assert.Throws<COMException>(() => rpc.ActualizarSalidas("")).Message);
            int recsOut;
            object parameters = "";
            COMException exception = Assert.Throws<COMException>(() => rpc.AS_GetRecords("unknown", -1, out recsOut, 0, "", ref parameters, ref ownerData));
            Assert.Equal("The provider unknown holds no packet", exception.Message);
        }

        [Fact]
        public void BrokenConnectionReconnectsWithTheStoredLogin()
        {
            KNmRPCCo rpc = Connect("ana");
            int errorCount;
            int recsOut;
            rpc.AS_ApplyUpdates("reconnect", new byte[] { 9 }, 0, out errorCount, ref ownerData);
            server.Restart();
            // The call still succeeds after the host restarts, and "ana" in the answer shows the
            // stored login was replayed on a fresh session. Company is null because nothing
            // assigned one in this session.
            Assert.Equal(1, rpc.EjecutarSQL(new object[] { "SELECT 2" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana", null, "SELECT 2" }, (object[])dataOut);
            server.Restart();
            object parameters = "";
            // The packet written before two restarts is still there, since AppService keeps
            // packets in a static field.
            Assert.Equal(new byte[] { 9 }, (byte[])rpc.AS_GetRecords("reconnect", -1, out recsOut, 0, "", ref parameters, ref ownerData));

            KNmRPCCo refused = Connect("");
            server.Restart();
            // The refused login is what gets replayed, so the reconnect fails with the service's
            // refusal as a COMException.
            Assert.Equal("The user is missing", Assert.Throws<COMException>(() => refused.EjecutarSQL(new object[] { "SELECT 3" }, out dataOut, out error)).Message);

            server.Restart();
            // Here the call does not recover. It fails with a message asking the user to log in
            // again.
            Assert.EndsWith("por favor ingrese nuevamente", Assert.Throws<COMException>(() => rpc.AS_GetProviderNames()).Message);

            rpc.Set_Appserver("localhost", server.Port);
            rpc.ProgramLogin(new object[] { "ana" }, out dataOut, out error);
            int connections = Connections();
            rpc.Set_Appserver("localhost", server.Port);
            // Set_Appserver again with the same host and port must not open another connection,
            // counted as established TCP connections to the server port.
            Assert.Equal(connections, Connections());
        }

        private int Connections()
        {
            return IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections().Count(c => c.RemoteEndPoint.Port.ToString() == server.Port && c.State == TcpState.Established);
        }

        [Fact]
        public void CallerErrorsAreComErrors()
        {
            KNmRPCCo rpc = Connect("ana");
            // A string where an array is expected surfaces as a COMException naming the
            // InvalidCastException.
            Assert.Contains("System.InvalidCastException", Assert.Throws<COMException>(() => rpc.AsignaEmpresa("07")).Message);
            rpc.Dispose();
            // Once disposed, any call fails as a COMException.
            Assert.Throws<COMException>(() => rpc.BuscarFechaServidor());
        }
    }
}
