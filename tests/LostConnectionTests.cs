using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KBipaprdBD.Tests
{
    public class LostConnectionTests
    {
        [Fact]
        public void AfterALostConnection_SomeCallsReconnectAndLogInAgain_OthersReportIt()
        {
            using (var server = new Server())
            {
                var records = server.Connect();
                var sql = server.Connect();
                var updates = server.Connect();
                var generic = server.Connect();
                var login = server.Connect();
                server.Kill();
                server.Start();

                // Mono shows the lost connection as a timeout. AS_GetRecords retries and reaches the
                // new server logged in, which holds no data yet.
                int recsOut, errorCount;
                object parameters = "", ownerData = null;
                var retried = Assert.ThrowsAny<Exception>(() => records.AS_GetRecords("Clients", -1, out recsOut, 0, "", ref parameters, ref ownerData));
                Assert.Equal("Provider Clients holds no data", retried.Message);

                // A timeout may come after the server ran the call, so a statement or a delta is
                // not sent again.
                object dataOut;
                string error;
                var lost = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);
                lost = Assert.Throws<COMException>(() => updates.AS_ApplyUpdates("Clients", "a", -1, out errorCount, ref ownerData));
                Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);

                lost = Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut));
                Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);

                Assert.Equal(0, login.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.NotEmpty(error);
            }
        }
    }
}
