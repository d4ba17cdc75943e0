// Stand-in for the developer's login backend that DeveloperAuthenticatedCredentials asks: a small HTTP server on
// 127.0.0.1. GET /login?id=ALIAS answers {"IdentityId": ..., "Token": ...}, the same identity id for the same alias.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace LoginServer
{
    public class LoginServer
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Dictionary<string, string> identities = new Dictionary<string, string>();

        public string Url { get; private set; }

        public LoginServer()
        {
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (true)
            {
                using (var client = await listener.AcceptTcpClientAsync())
                {
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    string target = (await reader.ReadLineAsync() ?? "").Split(' ')[1];
                    while (!string.IsNullOrEmpty(await reader.ReadLineAsync())) { }
                    int at = target.IndexOf("?id=");
                    string body = at < 0 ? "" : Login(Uri.UnescapeDataString(target.Substring(at + 4)));
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    string head = (at < 0 ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") + "\r\nContent-Type: application/json\r\nContent-Length: "
                        + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    await stream.WriteAsync(Encoding.ASCII.GetBytes(head));
                    await stream.WriteAsync(bytes);
                }
            }
        }

        string Login(string alias)
        {
            lock (identities)
            {
                if (!identities.TryGetValue(alias, out var id)) identities[alias] = id = "us-east-2:" + Guid.NewGuid();
                return JsonSerializer.Serialize(new Dictionary<string, string> { { "IdentityId", id }, { "Token", Guid.NewGuid().ToString("N") } });
            }
        }
    }
}
