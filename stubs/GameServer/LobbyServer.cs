// Stand-in for the game's lobby and levels server: a plain local HTTP server keeping its players,
// pending gifts, bonuses and levels in a JSON data file. No real accounts, money or security.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class LobbyServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataFile;
        readonly object sync = new object();
        JObject data;
        int nextId;

        public LobbyServer(int port, string dataFile)
        {
            this.dataFile = dataFile;
            data = File.Exists(dataFile) ? JObject.Parse(File.ReadAllText(dataFile)) : new JObject();
            foreach (string key in new[] { "players", "bonuses", "gifts", "giftcards" })
            {
                if (data[key] == null) data[key] = new JObject();
            }
            foreach (string key in new[] { "levels", "support", "published" })
            {
                if (data[key] == null) data[key] = new JArray();
            }
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        void Serve()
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
                int status = 200;
                string answer;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string path = context.Request.Url.AbsolutePath.Trim('/');
                    string uid = context.Request.QueryString["uid"] ?? string.Empty;
                    lock (sync)
                    {
                        answer = path == "levels"
                            ? Levels(int.Parse(context.Request.QueryString["version"] ?? "0"))
                            : Handle(path, uid, body == string.Empty ? new JObject() : JObject.Parse(body)).ToString(Formatting.None);
                        File.WriteAllText(dataFile, data.ToString());
                    }
                }
                catch (Exception e)
                {
                    status = 400;
                    answer = new JObject { { "_t", "Error" }, { "message", e.Message } }.ToString(Formatting.None);
                }
                Console.WriteLine("{0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, status);
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                try
                {
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // The server was stopped while answering.
                }
            }
        }

        JToken Handle(string path, string uid, JObject body)
        {
            switch (path)
            {
                case "auth":
                    return Auth((string)body["uid"] ?? uid);
                case "friends/sync":
                    return SyncFriends(uid, (JArray)body["requests"] ?? new JArray());
                case "myinfo/sync":
                    Player(uid)["name"] = body["nickname"];
                    return new JObject();
                case "gift/give":
                    return Gifts(uid, body, (string)body["type"]);
                case "gift/accept":
                    return Gifts(uid, body, (string)body["type"] == "UNLOCK" ? "UNLOCK_ACCEPTED" : "LIFE");
                case "gift/reject":
                    return Gifts(uid, body, "REJECT");
                case "progress/save":
                    Player(uid)["progress"] = body["progress"];
                    return new JObject { { "_t", "SaveProgressState" }, { "saved", true } };
                case "level/publish":
                    ((JArray)data["published"]).Add(body["level"]);
                    return new JObject();
                case "support":
                    ((JArray)data["support"]).Add(new JObject { { "uid", uid }, { "message", body["message"] } });
                    return new JObject();
                case "giftcard":
                    JToken bonus = data["giftcards"][(string)body["code"] ?? string.Empty];
                    if (bonus == null) throw new Exception("Unknown gift card");
                    ((JObject)data["giftcards"]).Remove((string)body["code"]);
                    return bonus;
            }
            throw new Exception("Unknown request " + path);
        }

        /// <summary>
        /// The player of that uid; a player seen for the first time is added.
        /// </summary>
        JObject Player(string uid)
        {
            JObject player = (JObject)data["players"][uid];
            if (player == null)
            {
                data["players"][uid] = player = new JObject { { "name", uid } };
            }
            return player;
        }

        /// <summary>
        /// A new player gets newAccount; the bonuses and gifts waiting for the player are handed
        /// out once.
        /// </summary>
        JObject Auth(string uid)
        {
            bool newAccount = data["players"][uid] == null;
            Player(uid);
            JObject answer = new JObject
            {
                { "_t", "PlayerInfoResponse" },
                { "loginToken", new JObject { { "_t", "LoginToken" }, { "uid", uid }, { "token", Guid.NewGuid().ToString("N") }, { "newAccount", newAccount } } },
                { "bonuses", Take("bonuses", uid) },
                { "gifts", Take("gifts", uid) }
            };
            if (data["players"][uid]["wealth"] != null)
            {
                answer["wealth"] = data["players"][uid]["wealth"];
            }
            return answer;
        }

        JArray Take(string list, string uid)
        {
            JArray items = (JArray)data[list][uid] ?? new JArray();
            ((JObject)data[list]).Remove(uid);
            return items;
        }

        JObject SyncFriends(string uid, JArray requests)
        {
            JArray friends = new JArray();
            foreach (JToken request in requests)
            {
                string friendUid = (string)request["userId"];
                JToken player = data["players"][friendUid];
                if (player != null)
                {
                    friends.Add(new JObject { { "_t", "FriendInfo" }, { "uid", friendUid }, { "name", request["nickname"] ?? player["name"] }, { "photo", request["photoUrl"] }, { "online", false } });
                }
            }
            return new JObject { { "_t", "GetFriendsResponse" }, { "friends", friends } };
        }

        /// <summary>
        /// Queues a gift of the given type from the sender for each friend named in the request.
        /// </summary>
        JObject Gifts(string sender, JObject body, string type)
        {
            foreach (JToken friend in (JArray)body["friends"] ?? new JArray())
            {
                JArray queue = (JArray)data["gifts"][(string)friend];
                if (queue == null)
                {
                    data["gifts"][(string)friend] = queue = new JArray();
                }
                queue.Add(new JObject { { "_t", "GiftResponse" }, { "id", "g" + DateTime.UtcNow.Ticks + "-" + nextId++ }, { "uid", sender }, { "type", type }, { "data", body["data"] } });
            }
            return new JObject();
        }

        /// <summary>
        /// The levels newer than the version, separated by a delimiter line, then the hash of their
        /// versions.
        /// </summary>
        string Levels(int version)
        {
            StringBuilder answer = new StringBuilder();
            StringBuilder hashSource = new StringBuilder();
            foreach (JToken level in ((JArray)data["levels"]).Where(l => (int)l["version"] > version))
            {
                answer.Append(level.ToString(Formatting.None)).Append("\n{DELIMITER}\n");
                hashSource.AppendFormat("{0};", (int)level["version"]);
            }
            using (SHA1 sha = SHA1.Create())
            {
                answer.Append(System.Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(hashSource.ToString()))));
            }
            return answer.ToString();
        }
    }

    public static class Program
    {
        /// <summary>
        /// GameServer PORT DATAFILE: serves until standard input closes or a line "quit" is read.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 5005;
            string file = args.Length > 1 ? args[1] : "server-data.json";
            using (new LobbyServer(port, file))
            {
                Console.WriteLine("Game server on http://127.0.0.1:{0}/ with {1}", port, file);
                string line;
                while ((line = Console.ReadLine()) != null && line != "quit")
                {
                }
                if (line == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }
    }
}
