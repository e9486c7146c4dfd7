using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Runs the game in this process as the host example does: a fresh prefs folder, the game's
    /// statics as they were before its first start, and a server stand-in on a free port.
    /// </summary>
    public class GameRun : IDisposable
    {
        static Dictionary<FieldInfo, object> initial;

        public readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        public readonly Host.Commands host = new Host.Commands();
        public LobbyServer server;
        public StringWriter output;
        int port;

        public GameRun()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("GAME_PREFS_DIR", folder);
            Environment.SetEnvironmentVariable("GAME_PARTNER", null);
            if (initial == null)
            {
                initial = new Dictionary<FieldInfo, object>();
                foreach (FieldInfo field in StaticFields())
                {
                    initial[field] = Copy(field.GetValue(null));
                }
            }
        }

        static IEnumerable<FieldInfo> StaticFields()
        {
            foreach (Type type in typeof(GameStart).Assembly.GetTypes())
            {
                if (type.ContainsGenericParameters) continue;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!field.IsLiteral && !field.IsInitOnly) yield return field;
                }
            }
        }

        /// <summary>
        /// Puts back the statics of a game that never ran; collections are made anew with their first
        /// contents.
        /// </summary>
        static void ResetStatics()
        {
            foreach (KeyValuePair<FieldInfo, object> pair in initial)
            {
                pair.Key.SetValue(null, Copy(pair.Value));
            }
        }

        static object Copy(object value)
        {
            if (value is IDictionary)
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in (IDictionary)value) copy.Add(entry.Key, entry.Value);
                return copy;
            }
            if (value is IList && !(value is Array))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value) copy.Add(item);
                return copy;
            }
            return value;
        }

        /// <summary>
        /// The two skins that CampaignSetup.GetRequirement gates levels under, read from its code in
        /// their order there; the first also keeps a table of one campaign.
        /// </summary>
        public static string[] GatingSkins()
        {
            MethodInfo method = typeof(CampaignSetup).GetMethod("GetRequirement");
            byte[] il = method.GetMethodBody().GetILAsByteArray();
            List<string> skins = new List<string>();
            for (int i = 0; i + 4 < il.Length; i++)
            {
                // ldstr with a user string token
                if (il[i] == 0x72 && il[i + 4] == 0x70) skins.Add(method.Module.ResolveString(BitConverter.ToInt32(il, i + 1)));
            }
            return skins.ToArray();
        }

        /// <summary>
        /// Starts the server stand-in with the given data (JSON) before the game starts.
        /// </summary>
        public void Serve(string data)
        {
            port = FreePort();
            string file = Path.Combine(folder, "server.json");
            File.WriteAllText(file, data);
            server = new LobbyServer(port, file);
        }

        /// <summary>
        /// A port of this machine that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return port;
        }

        /// <summary>
        /// The server stand-in's data as it keeps it in its file, once the requests in flight are
        /// answered.
        /// </summary>
        public JObject ServerData()
        {
            WWW.WaitPending(5000);
            return JObject.Parse(File.ReadAllText(Path.Combine(folder, "server.json")));
        }

        /// <summary>
        /// Starts the game (again, when it ran before: the prefs file is kept) and runs its first
        /// frames; a null partner is the settings file's.
        /// </summary>
        public void Start(string partner = "NOPAY", float seconds = 0.5f)
        {
            PlayerPrefs.Save();
            PlayerLoop.Reset();
            ResetStatics();
            Environment.SetEnvironmentVariable("GAME_PARTNER", partner);
            ProjectConfig config = (Resources.Load("ProjectConfig", typeof(Transform)) as Transform).GetComponent<ProjectConfig>();
            if (server != null)
            {
                config.lobbyServerAddress = config.levelsServerAddress = string.Format("http://127.0.0.1:{0}/", port);
            }
            output = new StringWriter();
            Console.SetOut(output);
            host.Start();
            Host.Commands.Wait(seconds);
        }

        /// <summary>
        /// Starts the game with partner KAKAO, the Kakao stand-in's friends (id:name[:app],...) and
        /// failure given; the server stand-in starts with the data unless it runs already.
        /// </summary>
        public void StartKakao(string friends, string data, string fail = null, float seconds = 0.5f)
        {
            Environment.SetEnvironmentVariable("KAKAO_FRIENDS", friends);
            Environment.SetEnvironmentVariable("KAKAO_FAIL", fail);
            KakaoNativeExtension.Reset();
            if (server == null) Serve(data);
            Start("KAKAO", seconds);
        }

        /// <summary>
        /// The popup of that type that PrefabLibrary keeps, open or not.
        /// </summary>
        public static T Popup<T>() where T : IngamePopup
        {
            return (T)PrefabLibrary.GetPreloadedPopup(typeof(T));
        }

        /// <summary>
        /// Runs host commands and gives what they printed.
        /// </summary>
        public string Run(params string[] lines)
        {
            output.GetStringBuilder().Clear();
            foreach (string line in lines)
            {
                host.Run(line);
            }
            return output.ToString();
        }

        public void Dispose()
        {
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
            if (server != null) server.Dispose();
            PlayerLoop.Reset();
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
