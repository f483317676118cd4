/*
 * Starts KBipaprdServer.exe under mono on a loopback port and keeps every line it prints, so tests
 * can wait until it is ready or until a call has reached it. Start clears the captured lines,
 * launches the process and blocks until its listening line appears. A background thread appends
 * each output line under the same lock that WaitFor takes. Calling Kill and then Start restarts
 * the server on the same port.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace KBipaprdBD.Tests
{
    /// <summary>The stand-in application server, run as its own process on a free loopback port.</summary>
    public class Server : IDisposable
    {
        public readonly string Port;
        readonly List<string> lines = new List<string>();
        Process process;

        public Server()
        {
            // Port 0 makes the system choose a free port; the listener is stopped so that the
            // server process can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            listener.Stop();
            Start();
        }

        public void Start()
        {
            var start = new ProcessStartInfo("mono", "KBipaprdServer.exe " + Port)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            lock (lines)
                lines.Clear();
            process = Process.Start(start);
            var output = process.StandardOutput;
            new Thread(() => { string line; while ((line = output.ReadLine()) != null) lock (lines) lines.Add(line); }) { IsBackground = true }.Start();
            WaitFor("Listening on");
        }

        /// <summary>Waits until the server has printed a line that holds the text.</summary>
        public void WaitFor(string text)
        {
            // 200 tries at 50 ms each wait about ten seconds before failing the test.
            for (int i = 0; i < 200; i++)
            {
                lock (lines)
                    if (lines.Exists(line => line.Contains(text)))
                        return;
                Thread.Sleep(50);
            }
            Assert.Fail("The server printed no line holding " + text);
        }

        public void Kill()
        {
            process.Kill();
            process.WaitForExit();
        }

        public void Dispose()
        {
            Kill();
        }

        public KBipaprd Connect()
        {
            var client = new KBipaprd();
            client.Set_Appserver("localhost", Port);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            return client;
        }
    }
}
