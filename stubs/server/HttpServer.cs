// Stand-in replacing the collection server, for this project's tests and tries on Linux/Mono.
// A small HTTP/1.1 server on a TcpListener bound to 127.0.0.1: one request per connection
// (every reply says Connection: close and carries Content-Length), Basic authentication against
// the users of the data folder, Expect: 100-continue, and request bodies sent with
// Content-Length or chunked. Paths are taken from the raw request line, so the "//cgi-bin/..."
// URLs some callers build are served like "/cgi-bin/...".
namespace StandInServer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;

    /// <summary>
    /// One parsed request. Query holds the URL parameters, then the form body's parameters
    /// (a later value replaces an earlier one of the same name).
    /// </summary>
    internal sealed class HttpRequest
    {
        public string Method;
        public string Path;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = new byte[0];
        public string User;

        public string Param(string name)
        {
            string value;
            return this.Query.TryGetValue(name, out value) ? value : null;
        }

        public string Header(string name)
        {
            string value;
            return this.Headers.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// Adds name=value pairs of a query string or form body, URL-decoded.
        /// </summary>
        public void AddParameters(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0)
                {
                    continue;
                }
                int equals = pair.IndexOf('=');
                string name = equals < 0 ? pair : pair.Substring(0, equals);
                string value = equals < 0 ? "" : pair.Substring(equals + 1);
                this.Query[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
            }
        }
    }

    internal sealed class HttpResponse
    {
        public int Status = 200;
        public string ContentType = "text/html; charset=utf-8";
        public byte[] Body = new byte[0];
        public Dictionary<string, string> Headers = new Dictionary<string, string>();

        public static HttpResponse Text(string text, string contentType)
        {
            HttpResponse response = new HttpResponse();
            response.ContentType = contentType;
            response.Body = Encoding.UTF8.GetBytes(text);
            return response;
        }

        public static HttpResponse Xml(string text)
        {
            return Text(text, "text/xml; charset=utf-8");
        }

        public static HttpResponse Bytes(byte[] data, string contentType)
        {
            HttpResponse response = new HttpResponse();
            response.ContentType = contentType;
            response.Body = data;
            return response;
        }

        public static HttpResponse Error(int status, string message)
        {
            HttpResponse response = Text(message + "\r\n", "text/plain; charset=utf-8");
            response.Status = status;
            return response;
        }
    }

    internal sealed class HttpServer
    {
        private readonly int p_port;
        private readonly Endpoints p_endpoints;
        private readonly DataStore p_store;

        public HttpServer(int port, Endpoints endpoints, DataStore store)
        {
            this.p_port = port;
            this.p_endpoints = endpoints;
            this.p_store = store;
        }

        public void Run()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, this.p_port);
            listener.Start();
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Task.Run(() => this.Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    stream.ReadTimeout = 30000;
                    HttpResponse response = this.Handle(stream, out string method, out string target);
                    Write(stream, response, method == "HEAD");
                    Console.WriteLine("{0} {1} {2} -> {3} ({4} bytes)", DateTime.Now.ToString("HH:mm:ss"), method, target, response.Status, response.Body.Length);
                    // Lingering close: whatever the client still sends (a body it did not hold
                    // back after a 401) is read and dropped, so it sees the reply, not a reset.
                    client.Client.Shutdown(SocketShutdown.Send);
                    stream.ReadTimeout = 2000;
                    byte[] rest = new byte[4096];
                    try
                    {
                        while (stream.Read(rest, 0, rest.Length) > 0)
                        {
                        }
                    }
                    catch (IOException)
                    {
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("connection error: " + ex.Message);
                }
            }
        }

        private HttpResponse Handle(Stream stream, out string method, out string target)
        {
            method = "";
            target = "";
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
            {
                return HttpResponse.Error(400, "empty request");
            }
            string[] parts = requestLine.Split(' ');
            if (parts.Length < 2)
            {
                return HttpResponse.Error(400, "bad request line");
            }
            HttpRequest request = new HttpRequest();
            request.Method = method = parts[0].ToUpperInvariant();
            target = parts[1];
            string line;
            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                }
            }
            string rawTarget = target;
            if (rawTarget.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                int pathStart = rawTarget.IndexOf('/', 7);
                rawTarget = pathStart < 0 ? "/" : rawTarget.Substring(pathStart);
            }
            int question = rawTarget.IndexOf('?');
            string path = question < 0 ? rawTarget : rawTarget.Substring(0, question);
            while (path.Contains("//"))
            {
                path = path.Replace("//", "/");
            }
            request.Path = WebUtility.UrlDecode(path);
            if (question >= 0)
            {
                request.AddParameters(rawTarget.Substring(question + 1));
            }

            bool expectContinue = string.Equals(request.Header("Expect"), "100-continue", StringComparison.OrdinalIgnoreCase);
            if (this.p_endpoints.NeedsAuthentication(request.Path))
            {
                request.User = this.Authenticate(request.Header("Authorization"));
                if (request.User == null)
                {
                    // The body is drained when it is already on its way; with Expect the client
                    // waits for 100 and gets the 401 instead. The connection is closed either way.
                    if (!expectContinue)
                    {
                        ReadBody(stream, request);
                    }
                    HttpResponse challenge = HttpResponse.Error(401, "401 Unauthorized");
                    challenge.Headers["WWW-Authenticate"] = "Basic realm=\"collection server stand-in\"";
                    return challenge;
                }
            }
            if (expectContinue)
            {
                byte[] goOn = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                stream.Write(goOn, 0, goOn.Length);
            }
            ReadBody(stream, request);
            string contentType = request.Header("Content-Type") ?? "";
            if (contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
            {
                request.AddParameters(Encoding.UTF8.GetString(request.Body));
            }
            try
            {
                return this.p_endpoints.Dispatch(request);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error in {0}: {1}", request.Path, ex);
                return HttpResponse.Error(500, "500 " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the user name of a valid "Basic base64(user:password)" header, else null.
        /// </summary>
        private string Authenticate(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string decoded;
            try
            {
                decoded = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = decoded.IndexOf(':');
            if (colon < 0)
            {
                return null;
            }
            string user = decoded.Substring(0, colon);
            return this.p_store.CheckPassword(user, decoded.Substring(colon + 1)) ? user : null;
        }

        private static void ReadBody(Stream stream, HttpRequest request)
        {
            string length = request.Header("Content-Length");
            if (string.Equals(request.Header("Transfer-Encoding"), "chunked", StringComparison.OrdinalIgnoreCase))
            {
                MemoryStream body = new MemoryStream();
                while (true)
                {
                    string sizeLine = ReadLine(stream);
                    int semicolon = sizeLine.IndexOf(';');
                    int size = Convert.ToInt32(semicolon < 0 ? sizeLine.Trim() : sizeLine.Substring(0, semicolon).Trim(), 16);
                    if (size == 0)
                    {
                        while (!string.IsNullOrEmpty(ReadLine(stream)))
                        {
                        }
                        break;
                    }
                    byte[] chunk = ReadExactly(stream, size);
                    body.Write(chunk, 0, chunk.Length);
                    ReadLine(stream);
                }
                request.Body = body.ToArray();
            }
            else if (!string.IsNullOrEmpty(length))
            {
                request.Body = ReadExactly(stream, Convert.ToInt32(length));
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("connection closed in the request body");
                }
                read += n;
            }
            return data;
        }

        /// <summary>
        /// Reads one header line byte by byte (so the body that follows stays in the stream),
        /// without its CRLF.
        /// </summary>
        private static string ReadLine(Stream stream)
        {
            MemoryStream line = new MemoryStream();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
            {
                if (b != '\r')
                {
                    line.WriteByte((byte)b);
                }
            }
            if (b < 0 && line.Length == 0)
            {
                return null;
            }
            return Encoding.UTF8.GetString(line.ToArray());
        }

        private static void Write(Stream stream, HttpResponse response, bool headOnly)
        {
            StringBuilder head = new StringBuilder();
            head.AppendFormat("HTTP/1.1 {0} {1}\r\n", response.Status, Reason(response.Status));
            head.AppendFormat("Content-Type: {0}\r\n", response.ContentType);
            head.AppendFormat("Content-Length: {0}\r\n", response.Body.Length);
            foreach (KeyValuePair<string, string> header in response.Headers)
            {
                head.AppendFormat("{0}: {1}\r\n", header.Key, header.Value);
            }
            head.Append("Connection: close\r\n\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            if (!headOnly)
            {
                stream.Write(response.Body, 0, response.Body.Length);
            }
            stream.Flush();
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 409: return "Conflict";
                default: return status >= 500 ? "Internal Server Error" : "Status";
            }
        }
    }
}
