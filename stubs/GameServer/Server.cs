// Stand-in for the game's online server: an HttpListener on loopback answering the client's JSON requests from state kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Server
    {
        // A request is the posted JSON object, or the posted array whose first object names the type.
        public delegate JToken Handler(JToken request);

        public readonly Dictionary<string, Handler> handlers = new Dictionary<string, Handler>();
        readonly HttpListener listener = new HttpListener();
        readonly object gate = new object();

        public static Server Start(string prefix)
        {
            Server server = new Server();
            server.listener.Prefixes.Add(prefix.EndsWith("/") ? prefix : prefix + "/");
            server.listener.Start();
            new Thread(server.Loop) { IsBackground = true, Name = "GameServer" }.Start();
            return server;
        }

        public void Stop()
        {
            listener.Close();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            try
            {
                string body;
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string[] path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
                if (body.Length == 0)
                {
                    JObject query = new JObject();
                    foreach (string key in context.Request.QueryString.AllKeys)
                    {
                        query[key ?? ""] = context.Request.QueryString[key];
                    }
                    body = query.ToString();
                }
                JToken reply = Dispatch(body, path.Length > 0 ? path[path.Length - 1] : null);
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Type == JTokenType.String ? (string)reply : reply.ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("GameServer: " + e.Message);
                context.Response.Abort();
            }
        }

        public JToken Dispatch(string body, string pathType = null)
        {
            JToken request;
            try
            {
                request = JToken.Parse(body);
            }
            catch (JsonException)
            {
                return Error("BadRequest");
            }
            JToken first = request is JArray array && array.Count > 0 ? array[0] : request;
            string type = first is JObject obj && obj["_t"] != null ? (string)obj["_t"] : pathType;
            lock (gate)
            {
                Handler handler;
                if (type == null || !handlers.TryGetValue(type, out handler))
                {
                    return Error("UnknownRequest: " + type);
                }
                Console.WriteLine("GameServer: " + type);
                try
                {
                    return handler(request) ?? new JObject();
                }
                catch (Exception e)
                {
                    return Error(e.Message);
                }
            }
        }

        public static JObject Error(string error)
        {
            return new JObject { ["error"] = error };
        }
    }
}
