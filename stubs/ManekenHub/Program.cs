// Stand-in for the mannequin hub (a device): it serves group frames from a plain-text script over TCP on
// 127.0.0.1 and prints the command packets it receives. No hub exists on this machine; this one lets the
// engine's link, decoding and sessions run.
//
//   dotnet run --project stubs/ManekenHub -- SCRIPT [--port 4001] [--interval 20]
//
// Script: one line per frame state, "# ..." a comment. "[xN] slot:compression,rate,ventilation,ventilationRate,hands ..."
// gives each present mannequin's raw values (slots 1..6, the others empty) and holds the state for N frames (1 if left out).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Bravora.Core.Utils;

namespace ManekenHub
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var options = args.Select((arg, i) => (arg, i)).Where(a => a.arg.StartsWith("--")).ToDictionary(a => a.arg, a => args[a.i + 1]);
            var port = options.TryGetValue("--port", out var p) ? int.Parse(p) : 4001;
            var interval = options.TryGetValue("--interval", out var ms) ? int.Parse(ms) : 20;

            using (var hub = new Hub(port, Script.Parse(File.ReadAllLines(args[0])), TimeSpan.FromMilliseconds(interval)))
            {
                hub.CommandReceived += packet => Console.WriteLine($"command {BitConverter.ToString(packet)} {(Commands)packet[1]}");
                hub.Start();
                Console.WriteLine($"hub on {IPAddress.Loopback}:{port}, Ctrl+C to stop");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    public static class Script
    {
        private const int Slots = 6;
        private const int BytesPerSlot = 6;

        /// <summary>
        /// Each frame: 0xA0, six 6-byte slices (id, compression, rate, ventilation, ventilation rate, hands), then the
        /// checksum byte that makes the whole frame check to zero.
        /// </summary>
        public static List<byte[]> Parse(IEnumerable<string> lines)
        {
            var frames = new List<byte[]>();
            foreach (var line in lines.Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")))
            {
                var frame = new byte[Slots * BytesPerSlot + 2];
                frame[0] = 0xA0;
                var hold = 1;
                foreach (var part in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                {
                    if (part.StartsWith("x"))
                    {
                        hold = int.Parse(part.Substring(1));
                        continue;
                    }

                    var slot = int.Parse(part.Split(':')[0]);
                    var values = part.Split(':')[1].Split(',').Select(byte.Parse).ToArray();
                    frame[1 + (slot - 1) * BytesPerSlot] = (byte)slot;
                    values.CopyTo(frame, 2 + (slot - 1) * BytesPerSlot);
                }

                frame[frame.Length - 1] = frame.Take(frame.Length - 1).ToArray().ComputeChecksum8();
                frames.AddRange(Enumerable.Repeat(frame, hold));
            }

            return frames;
        }
    }

    /// <summary>
    /// Accepts connection after connection; each one gets the frames in a loop and has its 0xB1 packets read.
    /// </summary>
    public class Hub : IDisposable
    {
        private readonly IReadOnlyList<byte[]> frames;
        private readonly TimeSpan interval;
        private readonly TcpListener listener;
        private readonly CancellationTokenSource stop = new CancellationTokenSource();

        public Hub(int port, IReadOnlyList<byte[]> frames, TimeSpan interval)
        {
            this.frames = frames;
            this.interval = interval;
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public event Action<byte[]> CommandReceived;

        public void Start()
        {
            listener.Start();
            Task.Run(Accept);
        }

        public void Dispose()
        {
            stop.Cancel();
            listener.Stop();
        }

        private async Task Accept()
        {
            while (!stop.IsCancellationRequested)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync(stop.Token);
                }
                catch (Exception) when (stop.IsCancellationRequested)
                {
                    return;
                }

                _ = Serve(client);
            }
        }

        private async Task Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                _ = ReadCommands(stream);
                try
                {
                    for (var i = 0; !stop.IsCancellationRequested; i = (i + 1) % frames.Count)
                    {
                        await stream.WriteAsync(frames[i], stop.Token);
                        await Task.Delay(interval, stop.Token);
                    }
                }
                catch (Exception)
                {
                    // the other side closed, or the hub stops
                }
            }
        }

        private async Task ReadCommands(NetworkStream stream)
        {
            var pending = new List<byte>();
            var buffer = new byte[256];
            try
            {
                int read;
                while ((read = await stream.ReadAsync(buffer, stop.Token)) > 0)
                {
                    pending.AddRange(buffer.Take(read));
                    while (true)
                    {
                        var start = pending.IndexOf(0xB1);
                        pending.RemoveRange(0, start < 0 ? pending.Count : start);
                        if (pending.Count < 3) break;
                        CommandReceived?.Invoke(pending.Take(3).ToArray());
                        pending.RemoveRange(0, 3);
                    }
                }
            }
            catch (Exception)
            {
                // the connection is gone
            }
        }
    }
}
