// Stand-in for the SmartFoxServer 2X client API (Sfs2X) and the game server behind it. The server
// is not rebuilt: every request sent is recorded and printed, and the start or a test hands in the
// server's messages with Receive; they reach the listeners through ProcessEvents, as the real
// client delivers them in queue mode. Connecting and logging into the zone succeed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

namespace Sfs2X
{
    public class SmartFox
    {
        static readonly List<SmartFox> clients = new List<SmartFox>();
        /// <summary>Every request sent, in order.</summary>
        public static readonly List<IRequest> Sent = new List<IRequest>();

        readonly Dictionary<string, EventListenerDelegate> listeners = new Dictionary<string, EventListenerDelegate>();
        readonly Queue<BaseEvent> queue = new Queue<BaseEvent>();
        /// <summary>
        /// The stub stores ThreadSafeMode but ignores it: events always wait for ProcessEvents
        /// here, while the real client with it off dispatches them as they arrive.
        /// </summary>
        public bool ThreadSafeMode = true;
        public bool IsConnected { get; private set; }

        public SmartFox() { clients.Add(this); }

        public void AddEventListener(string eventType, EventListenerDelegate listener) =>
            listeners[eventType] = listeners.TryGetValue(eventType, out var l) ? l + listener : listener;

        public void Connect(string host, int port)
        {
            Console.WriteLine("server: connect " + host + ":" + port);
            IsConnected = true;
            queue.Enqueue(new BaseEvent(SFSEvent.CONNECTION, "success", true));
        }

        public void Send(IRequest request)
        {
            Sent.Add(request);
            Console.WriteLine("server: request " + request);
            // The LOGIN event's "user" entry is the name string here, whereas the real client puts
            // a User object there.
            if (request is LoginRequest login) queue.Enqueue(new BaseEvent(SFSEvent.LOGIN, "user", login.userName));
        }

        public void ProcessEvents()
        {
            while (queue.Count > 0)
            {
                var e = queue.Dequeue();
                if (listeners.TryGetValue(e.Type, out var l)) l(e);
            }
        }

        /// <summary>A message from the game server: an extension response with its command.</summary>
        public static void Receive(string cmd, ISFSObject parameters)
        {
            foreach (var c in clients.Where(c => c.IsConnected))
                c.queue.Enqueue(new BaseEvent(SFSEvent.EXTENSION_RESPONSE, "cmd", cmd, "params", parameters));
        }

        public static void Reset() { clients.Clear(); Sent.Clear(); }
    }
}

namespace Sfs2X.Core
{
    public delegate void EventListenerDelegate(BaseEvent evt);

    public class BaseEvent
    {
        public string Type;
        public IDictionary Params = new Hashtable();
        public BaseEvent(string type, params object[] pairs)
        {
            Type = type;
            for (int i = 0; i < pairs.Length; i += 2) Params[pairs[i]] = pairs[i + 1];
        }
    }

    public static class SFSEvent
    {
        public const string CONNECTION = "connection";
        public const string LOGIN = "login";
        public const string EXTENSION_RESPONSE = "extensionResponse";
    }
}

namespace Sfs2X.Requests
{
    public interface IRequest { }

    public class LoginRequest : IRequest
    {
        public readonly string userName, zoneName;
        /// <summary>
        /// The password argument is dropped in this stub, while the real request sends it with the
        /// login.
        /// </summary>
        public LoginRequest(string userName, string password, string zoneName) { this.userName = userName; this.zoneName = zoneName; }
        public override string ToString() => "login " + userName + " zone " + zoneName;
    }

    public class ExtensionRequest : IRequest
    {
        public readonly string Command;
        public readonly ISFSObject Parameters;
        public ExtensionRequest(string extCmd, ISFSObject parameters) { Command = extCmd; Parameters = parameters; }
        public override string ToString() => Command + " " + Parameters.ToJson();
    }
}

namespace Sfs2X.Entities.Data
{
    public interface ISFSObject
    {
        bool ContainsKey(string key);
        int GetInt(string key);
        double GetDouble(string key);
        bool GetBool(string key);
        string GetUtfString(string key);
        int[] GetIntArray(string key);
        ISFSArray GetSFSArray(string key);
        void PutInt(string key, int value);
        void PutBool(string key, bool value);
        void PutIntArray(string key, int[] value);
        string ToJson();
    }

    public interface ISFSArray
    {
        int Size();
        ISFSObject GetSFSObject(int index);
    }

    public class SFSObject : ISFSObject
    {
        readonly Dictionary<string, object> data = new Dictionary<string, object>();


        /// <summary>Builds an object from JSON: numbers, strings, booleans, arrays and objects.</summary>
        public static ISFSObject NewFromJsonData(string json) => FromToken(JObject.Parse(json));

        static SFSObject FromToken(JObject o)
        {
            var s = new SFSObject();
            foreach (var p in o.Properties())
                s.data[p.Name] = p.Value.Type == JTokenType.Array
                    ? (p.Value.All(t => t.Type == JTokenType.Object)
                        ? (object)new SFSArray(p.Value.Select(t => (ISFSObject)FromToken((JObject)t)).ToList())
                        : p.Value.Select(t => (int)t).ToArray())
                    : p.Value.Type == JTokenType.Object ? FromToken((JObject)p.Value) : ((JValue)p.Value).Value;
            return s;
        }

        public bool ContainsKey(string key) => data.ContainsKey(key);
        // A key that was not sent reads as its type's default.
        object Get(string key) => data.TryGetValue(key, out var v) ? v : null;
        public int GetInt(string key) => Convert.ToInt32(Get(key));
        public double GetDouble(string key) => Convert.ToDouble(Get(key));
        public bool GetBool(string key) => Convert.ToBoolean(Get(key));
        public string GetUtfString(string key) => Get(key) == null ? null : Convert.ToString(Get(key));
        public int[] GetIntArray(string key) => Get(key) as int[] ?? new int[0];
        public ISFSArray GetSFSArray(string key) => Get(key) as ISFSArray ?? new SFSArray(new List<ISFSObject>());
        public void PutInt(string key, int value) => data[key] = value;
        public void PutBool(string key, bool value) => data[key] = value;
        public void PutIntArray(string key, int[] value) => data[key] = value;
        public string ToJson() => JsonConvert.SerializeObject(data.ToDictionary(d => d.Key, d => d.Value is SFSObject o ? JsonConvert.DeserializeObject(o.ToJson()) : d.Value));
    }

    public class SFSArray : ISFSArray
    {
        readonly List<ISFSObject> items;
        public SFSArray(List<ISFSObject> items) { this.items = items; }
        public int Size() => items.Count;
        public ISFSObject GetSFSObject(int index) => items[index];
    }
}

namespace Sfs2X.Util { public class ConfigData { } }
namespace Sfs2X.Logging { public enum LogLevel { DEBUG, INFO, WARN, ERROR } }
namespace Sfs2X.Entities { public class User { } }
