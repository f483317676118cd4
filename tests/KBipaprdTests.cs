/*
 * Runs the KBipaprd client against one KBipaprdServer process that the Server fixture shares
 * across this class. Most tests take a logged-in client from Server.Connect, make one call and
 * compare the answer with what the server derives from its inputs. A few read the server's console
 * through Server.WaitFor to see how an argument arrived. The server keeps its state per session,
 * so tests need no set order.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBipaprdBD.Tests
{
    /// <summary>
    /// xUnit builds one Server before the first test of this class and disposes it, which kills the
    /// process, after the last.
    /// </summary>
    public class KBipaprdTests : IClassFixture<Server>
    {
        readonly Server server;

        public KBipaprdTests(Server server)
        {
            this.server = server;
        }

        [Fact]
        public void ProgramLogin_AcceptsAUserAndRefusesAnEmptyOne()
        {
            using (var client = new KBipaprd())
            {
                client.Set_Appserver("localhost", server.Port);
                object dataOut;
                string error;
                // An empty name is refused with return code 1 rather than a fault, so the same
                // client can log in with "ana" straight afterwards.
                Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
                Assert.Equal("Login refused: no user given", error);
                Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            }
        }

        [Fact]
        public void ServerFaults_ReachTheCallerAsCOMException()
        {
            using (var client = new KBipaprd())
            {
                client.Set_Appserver("localhost", server.Port);
                object dataOut;
                // This client has not logged in, so the server raises a FaultException; the test
                // expects a COMException whose Message is exactly the fault text.
                Assert.Equal("Log in first: Generic", Assert.Throws<COMException>(() => client.Generic(new object[] { "a" }, out dataOut)).Message);
            }
            using (var client = server.Connect())
            {
                int recsOut;
                object parameters = "", ownerData = null;
                // This session is logged in but has applied nothing to "Empty", so the server's
                // data lookup fails and its fault text comes through.
                var fault = Assert.Throws<COMException>(() => client.AS_GetRecords("Empty", -1, out recsOut, 0, "", ref parameters, ref ownerData));
                Assert.Equal("Provider Empty holds no data", fault.Message);
            }
        }

        [Fact]
        public void AS_ApplyUpdates_ThenAS_GetRecords_ReturnsTheDataApplied()
        {
            using (var client = server.Connect())
            {
                int errorCount, recsOut;
                object ownerData = null, parameters = DBNull.Value;
                // The server returns null here, and the test expects it to reach the caller as
                // DBNull.Value.
                Assert.Equal(DBNull.Value, client.AS_ApplyUpdates("Clients", new byte[] { 1, 2, 3 }, -1, out errorCount, ref ownerData));
                Assert.Equal(0, errorCount);
                Assert.Equal(new byte[] { 1, 2, 3 }, client.AS_GetRecords("Clients", -1, out recsOut, 0, null, ref parameters, ref ownerData));
                Assert.Equal(1, recsOut);
                Assert.Equal("", parameters);
                // The server logs ProviderName, Count, CommandText and Params in that order,
                // quoting strings and bracing arrays. So this line shows the null CommandText
                // arrived as "" and the DBNull parameters as a one-element array holding "".
                server.WaitFor("AS_GetRecords \"Clients\" -1 \"\" {\"\"}");
            }
        }

        [Fact]
        public void AS_GetProviderNames_ListsTheProvidersThatHoldData()
        {
            using (var client = server.Connect())
            {
                int errorCount;
                object ownerData = null;
                client.AS_ApplyUpdates("Clients", "a", -1, out errorCount, ref ownerData);
                client.AS_ApplyUpdates("Orders", "b", -1, out errorCount, ref ownerData);
                // The expected order is that of the two AS_ApplyUpdates calls. No provider from
                // another test appears because the server keeps its data per session.
                Assert.Equal("Clients,Orders", client.AS_GetProviderNames());
            }
        }

        [Fact]
        public void AS_GetParams_ReturnsTheServersAnswer()
        {
            using (var client = server.Connect())
            {
                object ownerData = null;
                Assert.Equal("Clients", client.AS_GetParams("Clients", ref ownerData));
            }
        }

        [Fact]
        public void AS_RowRequest_ReturnsRowAndOwnerData()
        {
            using (var client = server.Connect())
            {
                object ownerData = null;
                Assert.Equal("row 7", client.AS_RowRequest("Clients", "row 7", 3, ref ownerData));
                Assert.Equal(3, ownerData);
            }
        }

        [Fact]
        public void AS_DataRequest_SendsTheArrayAndDBNullAsOneEmptyString()
        {
            using (var client = server.Connect())
            {
                Assert.Equal(2, client.AS_DataRequest("Clients", new object[] { "a", "b" }));
                // A DBNull passed where the server takes an array arrives as a one-element array
                // holding "", so Data.Length gives 1 and the log shows {""}.
                Assert.Equal(1, client.AS_DataRequest("Clients", DBNull.Value));
                server.WaitFor("AS_DataRequest \"Clients\" {\"\"}");
            }
        }

        [Fact]
        public void AS_Execute_ReturnsParams()
        {
            using (var client = server.Connect())
            {
                object parameters = null, ownerData = null;
                client.AS_Execute("Clients", "delete", ref parameters, ref ownerData);
                Assert.Equal("delete", parameters);
            }
        }

        [Fact]
        public void Generic_SendsTheArrayAndDBNullAsOneEmptyString()
        {
            using (var client = server.Connect())
            {
                object dataOut;
                Assert.Equal(2, client.Generic(new object[] { "a", 5 }, out dataOut));
                Assert.Equal(new object[] { "a", 5 }, (object[])dataOut);
                Assert.Equal(1, client.Generic(DBNull.Value, out dataOut));
                // The server echoes pDataIN, so the DBNull call above came back as {""} with count
                // 1.
                Assert.Equal(new object[] { "" }, (object[])dataOut);
            }
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersClock()
        {
            using (var client = server.Connect())
                Assert.InRange(client.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ReachesTheServer()
        {
            using (var client = server.Connect())
            {
                client.ActualizarSalidas("PRG042");
                server.WaitFor("ActualizarSalidas \"PRG042\"");
            }
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsPathsAndRejectsANonArray()
        {
            using (var client = server.Connect())
            {
                object dataOut;
                client.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "", "A", "U7", out dataOut);
                Assert.Equal(new object[] { "U7/P1", "U7/P2" }, (object[])dataOut);
                // A single string is not wrapped the way DBNull is; the test expects a
                // COMException whose message names InvalidCastException.
                var error = Assert.Throws<COMException>(() => client.BuscarPathProgramaArreglo("P1", "", "A", "U7", out dataOut));
                Assert.Contains("InvalidCastException", error.Message);
            }
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersCount()
        {
            using (var client = server.Connect())
                Assert.Equal(3, client.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void AsignaEmpresa_ThenEjecutarSQL_RunsForThatCompany()
        {
            using (var client = server.Connect())
            {
                client.AsignaEmpresa(new object[] { "ACME" });
                object dataOut;
                string error;
                // The result is pDataIN.Length, here 1 statement, and dataOut pairs the statement
                // with the company this session set.
                Assert.Equal(1, client.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1", "ACME" }, (object[])dataOut);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void Dispose_ReleasesTheChannel()
        {
            var client = server.Connect();
            client.Dispose();
            Assert.Throws<COMException>(() => client.GenerarRMT(new object[] { "a" }));
        }
    }
}
