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
                var sql = server.Connect();
                var updates = server.Connect();
                var generic = server.Connect();
                var login = server.Connect();
                server.Kill();
                server.Start();

                object dataOut;
                string error;
                Assert.Equal(1, sql.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
                Assert.Equal(new object[] { "select 1", null }, (object[])dataOut);

                int errorCount;
                object ownerData = null;
                Assert.Equal(DBNull.Value, updates.AS_ApplyUpdates("Clients", "a", -1, out errorCount, ref ownerData));

                var lost = Assert.Throws<COMException>(() => generic.Generic(new object[] { "a" }, out dataOut));
                Assert.Contains("El tiempo de inactividad ha sido superado", lost.Message);

                Assert.Equal(0, login.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.NotEmpty(error);
            }
        }
    }
}
