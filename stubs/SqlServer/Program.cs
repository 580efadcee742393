// Part of the SQL Server stand-in (a test double, not the product): start-up and the TCP listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using SqlServerStandIn.Tds;

namespace SqlServerStandIn
{
    public static class StandIn
    {
        /// <summary>Listens on 127.0.0.1:settings.Port in the background until the handle is disposed.</summary>
        public static IDisposable Start(Settings settings, IEngine engine) => new Listener(settings.Port, engine);

        public static void Main(string[] args)
        {
            string path = args.Length > 0 ? args[0]
                : new[] { Path.Combine(AppContext.BaseDirectory, "settings.json"), "settings.json" }.FirstOrDefault(File.Exists) ?? "settings.json";
            path = Path.GetFullPath(path);
            var settings = JsonSerializer.Deserialize<Settings>(File.ReadAllText(path));
            if (settings.Scripts != null)
                settings.Scripts = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), settings.Scripts));
            using (Start(settings, new Engine.PgEngine(settings)))
            {
                Console.WriteLine($"listening on 127.0.0.1:{settings.Port}");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        sealed class Listener : IDisposable
        {
            readonly TcpListener listener;
            readonly IEngine engine;
            readonly List<Socket> open = new List<Socket>();
            bool stopped;

            public Listener(int port, IEngine engine)
            {
                this.engine = engine;
                // Binds to the loopback address only, so only local clients can connect, whereas
                // SQL Server can accept TCP connections from other machines.
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                new Thread(Accept) { IsBackground = true, Name = "tds-accept" }.Start();
            }

            void Accept()
            {
                while (true)
                {
                    Socket socket;
                    try { socket = listener.AcceptSocket(); }
                    catch (Exception) { return; } // the listener was stopped
                    lock (open)
                    {
                        if (stopped) { socket.Dispose(); return; }
                        open.Add(socket);
                    }
                    socket.NoDelay = true;
                    new Thread(() =>
                    {
                        new TdsConnection(new NetworkStream(socket, true), engine).Run();
                        lock (open) open.Remove(socket);
                    }) { IsBackground = true, Name = "tds-client" }.Start();
                }
            }

            public void Dispose()
            {
                lock (open)
                {
                    stopped = true;
                    foreach (var s in open) s.Dispose();
                }
                listener.Stop();
            }
        }
    }
}
