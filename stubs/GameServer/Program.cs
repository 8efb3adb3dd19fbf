// Stand-in for the game's own HTTP server (what OfflineServer/ServerConnection and WebConfig call) on 127.0.0.1:
// the current build for the version check, config files, sign-in by token, linkVK, each user's data and hash.
// Usage: GameServer [port] [--build N] [--version V] [--config DIR] [--data FILE]
//   GET  /version?app=NAME   -> {"build":N,"version":V}
//   GET  /config/NAME        -> the file DIR/NAME, 404 when it is not there (the game falls back to Resources)
//   POST /api/METHOD         -> JSON; after sign-in the client sends X-User-Id and X-Session headers; errors {"error":...}
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

static class Program
{
    static int s_build = 1;
    static string s_version = "1.0";
    static string s_configDir = Path.Combine(AppContext.BaseDirectory, "config");
    static string s_dataFile;
    static JsonObject s_users = new JsonObject();                   // userId -> {"token":...,"vk":...,"hash":...,"userData":{...}}
    static readonly Dictionary<string, int> s_sessions = new Dictionary<string, int>();

    static void Main(string[] args)
    {
        int port = 5080;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--build": s_build = int.Parse(args[++i]); break;
                case "--version": s_version = args[++i]; break;
                case "--config": s_configDir = args[++i]; break;
                case "--data": s_dataFile = args[++i]; break;
                default: port = int.Parse(args[i]); break;
            }
        }
        if (s_dataFile != null && File.Exists(s_dataFile))
            s_users = JsonNode.Parse(File.ReadAllText(s_dataFile)).AsObject();

        var listener = new HttpListener();
        listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        listener.Start();
        Console.WriteLine("GameServer listening on http://127.0.0.1:{0}/ (build {1})", port, s_build);
        while (true)
        {
            var context = listener.GetContext();
            int status = 200;
            string body;
            try
            {
                body = Handle(context.Request, ref status);
            }
            catch (Exception ex)
            {
                status = 400;
                body = Error(ex.Message);
            }
            Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, status);
            try
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("response not sent: {0}", ex.Message);
            }
        }
    }

    static string Handle(HttpListenerRequest request, ref int status)
    {
        var path = request.Url.AbsolutePath.Trim('/');
        if (path == "version")
            return new JsonObject { ["build"] = s_build, ["version"] = s_version }.ToJsonString();

        if (path.StartsWith("config/"))
        {
            var file = Path.Combine(s_configDir, Path.GetFileName(path.Substring("config/".Length)));
            if (File.Exists(file))
                return File.ReadAllText(file);
            status = 404;
            return Error("no such config");
        }

        if (!path.StartsWith("api/") || request.HttpMethod != "POST")
        {
            status = 404;
            return Error("unknown path");
        }

        string text = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        var req = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text).AsObject();
        var method = path.Substring("api/".Length);
        if (method == "authGooglePlay")
            return SignIn((string)req["token"]);

        int userId;
        if (!s_sessions.TryGetValue(request.Headers["X-Session"] ?? "", out userId) || request.Headers["X-User-Id"] != userId.ToString())
        {
            status = 401;
            return Error("not authenticated");
        }

        var user = s_users[userId.ToString()].AsObject();
        switch (method)
        {
            case "linkVK":
                user["vk"] = (string)req["token"];
                Save();
                return "{}";
            case "getUserData":
                if (user["userData"] == null)
                {
                    status = 404;
                    return Error("no user data");
                }
                return user["userData"].ToJsonString();
            case "setUserData":
                user["userData"] = req.DeepClone();
                user["hash"] = (string)req["hash"];
                Save();
                return new JsonObject { ["hash"] = (string)req["hash"] }.ToJsonString();
        }
        status = 404;
        return Error("unknown method " + method);
    }

    // A token signs in the user who first signed in with it; a new token makes a new user.
    static string SignIn(string token)
    {
        var pair = s_users.FirstOrDefault(u => (string)u.Value["token"] == token);
        int userId;
        if (pair.Value == null)
        {
            userId = s_users.Count + 1;
            s_users[userId.ToString()] = new JsonObject { ["token"] = token, ["hash"] = null };
            Save();
        }
        else
        {
            userId = int.Parse(pair.Key);
        }

        var session = Guid.NewGuid().ToString("N");
        s_sessions[session] = userId;
        return new JsonObject { ["userId"] = userId, ["session"] = session, ["hash"] = (string)s_users[userId.ToString()]["hash"] }.ToJsonString();
    }

    static void Save()
    {
        if (s_dataFile != null)
            File.WriteAllText(s_dataFile, s_users.ToJsonString());
    }

    static string Error(string message)
    {
        return new JsonObject { ["error"] = message }.ToJsonString();
    }
}
