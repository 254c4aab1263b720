using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using PridalorServer;

namespace PRIDALOR.Tests
{
    /// <summary>
    /// One loopback port per test run. APIConstants joins its addresses once, at type init, from
    /// PRIDALOR_BASE_URL, so the variable is set when the test assembly loads, before any test runs.
    /// </summary>
    static class ServerPort
    {
        public static int Port;

        [ModuleInitializer]
        internal static void PointTheAppAtTheServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("PRIDALOR_BASE_URL", $"http://127.0.0.1:{Port}/");
        }
    }

    public sealed class ServerFixture : IDisposable
    {
        readonly IDisposable server = ApiServer.Start(ServerPort.Port);
        public void Dispose() => server.Dispose();
    }
}
