using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Norrano.Tests.VeldeNo
{
    /// <summary>
    /// The monitor network client against a local monitor server: command and echo, "startsend", the
    /// data up to [EOF], then its length, which the server acknowledges with OK (data kept) or ERROR.
    /// </summary>
    public class HardwareMonitorNetClientTests
    {
        const string Data = "CPU Temperature=55\r\nCPU Fan=1200\r\n";

        // One exchange on the server side; echo is what the server answers to the command.
        static Thread Serve(TcpListener listener, string echo, string ack)
        {
            Thread server = new Thread(() =>
            {
                using (TcpClient peer = listener.AcceptTcpClient())
                {
                    NetworkStream s = peer.GetStream();
                    byte[] buffer = new byte[1024];
                    Func<string> read = () => Encoding.ASCII.GetString(buffer, 0, s.Read(buffer, 0, buffer.Length));
                    Action<string> send = text => { byte[] b = Encoding.ASCII.GetBytes(text); s.Write(b, 0, b.Length); };

                    Assert.Equal("gethwmall\r\n", read());
                    send(echo);
                    if (echo != "gethwmall\r\n")
                        return;
                    Assert.Equal("startsend\r\n", read());
                    send(Data + "[EOF]\r\n");
                    Assert.Equal(Data.Length + "\r\n", read());
                    send(ack);
                    Thread.Sleep(200);
                }
            });
            server.Start();
            return server;
        }

        static string Exchange(string echo, string ack)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                Thread server = Serve(listener, echo, ack);
                Type t = typeof(global::Norrano.VeldeNo.HwMonitor.PROCEDURE_STATE).Assembly.GetType("Norrano.VeldeNo.HwMonitor.HardwareMonitorNetClient", true);
                object client = Activator.CreateInstance(t, true);
                object[] args = { IPAddress.Loopback.ToString(), ((IPEndPoint)listener.LocalEndpoint).Port };
                t.GetMethod("Connect", new[] { typeof(string), typeof(int) }).Invoke(client, args);

                object[] buffer = { "unchanged" };
                t.GetMethod("ReadData").Invoke(client, buffer);
                Assert.True(server.Join(5000));
                return (string)buffer[0];
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void MonitoredDataIsReadUpToEofAndKeptWhenTheServerConfirmsItsLength()
        {
            Assert.Equal(Data, Exchange("gethwmall\r\n", "OK\r\n"));
        }

        [Fact]
        public void NothingIsKeptWhenTheServerRejectsTheLengthOrAnswersAnotherCommand()
        {
            Assert.Equal("unchanged", Exchange("gethwmall\r\n", "ERROR\r\n"));
            Assert.Equal("unchanged", Exchange("gethwmfan\r\n", null));
        }
    }
}
