using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    public class HardwareMonitorNetClientEndMarkerTests
    {
        const string Data = "CPU Temperature=55\r\nCPU Fan=1200\r\n";

        // The server sends the end marker in two pieces; the client still finds it and keeps the data.
        [Fact]
        public void AnEndMarkerSplitAcrossTwoReadsEndsTheData()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Thread server = new Thread(() =>
                {
                    using (TcpClient peer = listener.AcceptTcpClient())
                    {
                        NetworkStream s = peer.GetStream();
                        byte[] buffer = new byte[1024];
                        Func<string> read = () => Encoding.ASCII.GetString(buffer, 0, s.Read(buffer, 0, buffer.Length));
                        Action<string> send = text => { byte[] b = Encoding.ASCII.GetBytes(text); s.Write(b, 0, b.Length); s.Flush(); };

                        read();
                        send("gethwmall\r\n");
                        read();
                        send(Data + "[EO");
                        Thread.Sleep(700);
                        send("F]\r\n");
                        read();
                        send("OK\r\n");
                        Thread.Sleep(200);
                    }
                });
                server.IsBackground = true;
                server.Start();

                Type t = typeof(global::Norrano.VeldeNo.HwMonitor.PROCEDURE_STATE).Assembly.GetType("Norrano.VeldeNo.HwMonitor.HardwareMonitorNetClient", true);
                object client = Activator.CreateInstance(t, true);
                t.GetMethod("Connect", new[] { typeof(string), typeof(int) }).Invoke(client, new object[] { IPAddress.Loopback.ToString(), ((IPEndPoint)listener.LocalEndpoint).Port });

                object[] args = { "unchanged" };
                Thread reader = new Thread(() => t.GetMethod("ReadData").Invoke(client, args));
                reader.IsBackground = true;
                reader.Start();

                Assert.True(reader.Join(10000));
                Assert.Equal(Data, (string)args[0]);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
