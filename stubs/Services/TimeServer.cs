// Stand-in for a network time server: a local HTTP server whose every answer carries its clock in the Date header.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Stubs
{
    public sealed class TimeServer : IDisposable
    {
        private readonly TcpListener listener;
        private volatile bool disposed;

        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        public string Url { get; }

        public TimeServer()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            Task.Run(AcceptLoop);
        }

        public void Dispose()
        {
            disposed = true;
            listener.Stop();
        }

        private async Task AcceptLoop()
        {
            while (!disposed)
            {
                try
                {
                    var client = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client));
                }
                catch (Exception)
                {
                }
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    stream.ReadTimeout = 5000;
                    var buffer = new byte[4096];
                    var request = new StringBuilder();
                    while (!request.ToString().Contains("\r\n\r\n"))
                    {
                        int n = stream.Read(buffer, 0, buffer.Length);
                        if (n <= 0)
                        {
                            break;
                        }
                        request.Append(Encoding.ASCII.GetString(buffer, 0, n));
                    }
                    // Whatever the request asks for, the answer is the same. The bytes read only
                    // serve to find the blank line that ends the headers, so any method or path
                    // gets 200 with an empty body and the clock's time.
                    var now = Clock();
                    if (now.Kind == DateTimeKind.Local)
                    {
                        now = now.ToUniversalTime();
                    }
                    var response = "HTTP/1.1 200 OK\r\nDate: " + now.ToString("r", CultureInfo.InvariantCulture)
                        + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                    var bytes = Encoding.ASCII.GetBytes(response);
                    stream.Write(bytes, 0, bytes.Length);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
