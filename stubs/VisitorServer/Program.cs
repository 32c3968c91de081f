// Stand-in for the museum's visitor server: serves the app configuration (GET /config), the
// visitor activity look-ups the app posts to (getallactivitiesforvisitor, getactivitiesbyid) and
// the media files their replies point at, all from visitors.json and media/ next to the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

public static class VisitorServer
{
    public static void Main()
    {
        string setting = Environment.GetEnvironmentVariable("VISITOR_SERVER_PORT");
        int port = string.IsNullOrEmpty(setting) ? 5080 : int.Parse(setting, CultureInfo.InvariantCulture);
        using (Start(port))
        {
            Console.WriteLine("Visitor server listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }

    /// <summary>
    /// Starts serving on 127.0.0.1:port. dataFolder holds visitors.json and media/ (default: the
    /// program's own folder). Dispose the returned handle to stop.
    /// </summary>
    public static IDisposable Start(int port, string dataFolder = null)
    {
        dataFolder = dataFolder ?? AppContext.BaseDirectory;
        JsonObject data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "visitors.json"))).AsObject();
        Server server = new Server(port, dataFolder, data);
        server.Run();
        return server;
    }

    sealed class Server : IDisposable
    {
        static readonly string[] PinKeys = { "pinOrder", "pinVisitor", "pinVisitor6Brick" };

        readonly HttpListener listener = new HttpListener();
        readonly string baseUrl;
        readonly string mediaFolder;
        readonly string apiKey;
        readonly JsonArray visitors;
        Task loop;

        public Server(int port, string dataFolder, JsonObject data)
        {
            baseUrl = "http://127.0.0.1:" + port + "/";
            mediaFolder = Path.Combine(dataFolder, "media");
            apiKey = Text(data["apikey"]);
            visitors = data["visitors"].AsArray();
            listener.Prefixes.Add(baseUrl);
        }

        public void Run()
        {
            listener.Start();
            loop = Task.Run(async () =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return; // the listener was stopped
                    }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        public void Dispose()
        {
            listener.Close();
            loop.Wait();
        }

        void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string path = request.Url.AbsolutePath;
            try
            {
                if (request.HttpMethod == "GET" && path == "/config")
                {
                    SendJson(context, Config());
                }
                else if (request.HttpMethod == "POST" && (path == "/getallactivitiesforvisitor" || path == "/getactivitiesbyid"))
                {
                    SendJson(context, Activities(request, path == "/getactivitiesbyid"));
                }
                else if (request.HttpMethod == "GET" && path.StartsWith("/media/", StringComparison.Ordinal))
                {
                    string name = Uri.UnescapeDataString(path.Substring("/media/".Length));
                    string file = Path.Combine(mediaFolder, name);
                    if (name.Length > 0 && Path.GetFileName(name) == name && File.Exists(file))
                    {
                        Send(context, 200, ContentType(name), File.ReadAllBytes(file));
                    }
                    else
                    {
                        Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                    }
                }
                else
                {
                    Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(path + ": " + e.Message);
                context.Response.Abort();
            }
        }

        JsonObject Config()
        {
            return new JsonObject
            {
                ["Endpoints"] = new JsonObject
                {
                    ["getallactivitiesforvisitor"] = baseUrl + "getallactivitiesforvisitor",
                    ["getactivitiesbyid"] = baseUrl + "getactivitiesbyid"
                },
                ["CustomValues"] = new JsonObject { ["apikey"] = apiKey }
            };
        }

        JsonObject Activities(HttpListenerRequest request, bool byId)
        {
            if (request.Headers["x-api-key"] != apiKey)
            {
                return Error("Invalid API key.");
            }

            JsonObject body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                try
                {
                    body = JsonNode.Parse(reader.ReadToEnd()) as JsonObject;
                }
                catch (Exception)
                {
                    body = null;
                }
            }
            if (body == null)
            {
                return Error("The request body is not a JSON object.");
            }

            JsonObject visitor = FindVisitor(body);
            if (visitor == null)
            {
                return Error("No visitor matches the given codes.");
            }

            HashSet<string> wanted = null;
            if (byId)
            {
                if (!(body["resultIds"] is JsonArray ids))
                {
                    return Error("resultIds is missing.");
                }
                wanted = new HashSet<string>();
                foreach (JsonNode id in ids)
                {
                    wanted.Add(Text(id));
                }
            }
            return VisitorReply(visitor, wanted);
        }

        /// <summary>
        /// The visitor whose codes equal every pin given; null when none is given or none matches.
        /// </summary>
        JsonObject FindVisitor(JsonObject body)
        {
            bool anyPin = false;
            foreach (string key in PinKeys)
            {
                anyPin |= body[key] != null;
            }
            if (!anyPin)
            {
                return null;
            }

            foreach (JsonNode node in visitors)
            {
                JsonObject visitor = node.AsObject();
                bool matches = true;
                foreach (string key in PinKeys)
                {
                    if (body[key] != null && Text(body[key]) != Text(visitor[key]))
                    {
                        matches = false;
                    }
                }
                if (matches)
                {
                    return visitor;
                }
            }
            return null;
        }

        /// <summary>
        /// The reply the app parses: visitor fields plus Results (only those in wanted, if given),
        /// each file's name turned into a URL on this server.
        /// </summary>
        JsonObject VisitorReply(JsonObject visitor, HashSet<string> wanted)
        {
            JsonArray results = new JsonArray();
            foreach (JsonNode node in visitor["Results"].AsArray())
            {
                JsonObject result = node.AsObject();
                if (wanted != null && !wanted.Contains(Text(result["ResultId"])))
                {
                    continue;
                }

                JsonArray files = new JsonArray();
                foreach (JsonNode fileNode in result["ExperienceFiles"].AsArray())
                {
                    JsonObject file = Copy(fileNode.AsObject(), "FileType", "expires");
                    file["Url"] = baseUrl + "media/" + Uri.EscapeDataString(Text(fileNode["File"]));
                    files.Add(file);
                }

                JsonObject reply = Copy(result, "ExperienceName", "ResultId", "ResultTimeStamp", "ResultAvailableTimeStamp");
                reply["ExperienceFiles"] = files;
                results.Add(reply);
            }

            JsonObject answer = Copy(visitor, "VisitorId", "VisitorUpdatedDateTime", "DataExpiresAt", "VisitorName");
            answer["Results"] = results;
            return answer;
        }

        static JsonObject Copy(JsonObject from, params string[] keys)
        {
            JsonObject to = new JsonObject();
            foreach (string key in keys)
            {
                to[key] = from[key]?.DeepClone();
            }
            return to;
        }

        static string Text(JsonNode node)
        {
            return node is JsonValue value && value.TryGetValue(out string text) ? text : null;
        }

        static JsonObject Error(string message)
        {
            return new JsonObject { ["errorMessage"] = message };
        }

        static string ContentType(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": return "image/jpeg";
                case ".mp4": return "video/mp4";
                case ".lxfml": return "text/xml";
                default: return "application/octet-stream";
            }
        }

        static void SendJson(HttpListenerContext context, JsonObject json)
        {
            Send(context, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.ToJsonString()));
        }

        static void Send(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            HttpListenerResponse response = context.Response;
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
