// Part of the stand-in for the game's Node/Socket.IO server: its state (users, connected sockets,
// rooms, challenges, fake-or-real reports) and what each event the game emits does to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Servers
{
    internal sealed class GameRoom
    {
        public string id;
        public int maxPlayers;
        public bool isOpen = true;
        public bool gameStarted;
        public int invitedUserId;           // a challenge's friend: the only one who may join
        public readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        public readonly List<GameConnection> players = new List<GameConnection>();

        public bool IsVisible
        {
            get { string v; return !properties.TryGetValue("isVisible", out v) || !string.Equals(v, "false", StringComparison.OrdinalIgnoreCase); }
        }
    }

    internal sealed class GameUser
    {
        public int id;
        public string username = "";
        public string facebookId = "";
        public string deviceId = "";
        public string data = "";
    }

    internal sealed class GameState
    {
        readonly object gate = new object();
        readonly List<GameConnection> connections = new List<GameConnection>();
        readonly Dictionary<int, GameUser> users = new Dictionary<int, GameUser>();
        readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>();
        readonly JArray reports = new JArray();
        readonly JArray log = new JArray();             // the last 1000 events received
        readonly Random random = new Random();
        int lastUserId;
        int lastSid;
        public string httpUrl = "";

        // ---- sockets ----

        public void Connected(GameConnection c)
        {
            lock (gate)
            {
                c.sid = "s" + (++lastSid).ToString(CultureInfo.InvariantCulture) + "-" + random.Next(100000, 999999).ToString(CultureInfo.InvariantCulture);
                connections.Add(c);
                c.Send("connect", new JObject { ["sid"] = c.sid });
            }
        }

        public void Disconnected(GameConnection c)
        {
            lock (gate)
            {
                if (!connections.Remove(c)) return;
                Leave(c);
            }
        }

        // Does what the event asks; what it returns answers an "ack".
        public JToken Handle(GameConnection c, string ev, JToken data)
        {
            lock (gate)
            {
                if (!connections.Contains(c)) return null;
                if (log.Count >= 1000) log.RemoveAt(0);
                log.Add(new JObject { ["sid"] = c.sid, ["user"] = c.userId, ["event"] = ev, ["data"] = data == null ? JValue.CreateNull() : data.DeepClone() });
                switch (ev)
                {
                    case "add user": return AddUser(c, data);
                    case "SetPlayerCustomProperties": return SetProperties(c, data);
                    case "GetRoomList": return RoomList(c);
                    case "CreateRoom": return CreateRoom(c, data);
                    case "JoinRoom": return JoinRoom(c, data);
                    case "LeaveRoom": Leave(c); return Ok("Left the room");
                    case "manage request": return Answer(c, data);
                    case "Message": return Relay(c, data, false);
                    case "MessageToAll": return Relay(c, data, true);
                    default: return new JObject { ["status"] = false, ["message"] = "Unknown event " + ev };
                }
            }
        }

        JToken AddUser(GameConnection c, JToken data)
        {
            Claim(c, Int(data, "user_id"));
            return Ok("User added");
        }

        // A user id the client names (above 0) becomes the socket's user.
        void Claim(GameConnection c, int userId)
        {
            if (userId <= 0) return;
            c.userId = userId;
            if (!users.ContainsKey(userId)) users[userId] = new GameUser { id = userId };
            lastUserId = Math.Max(lastUserId, userId);
        }

        // The socket's user id; a socket that never named one gets a guest user.
        int UserId(GameConnection c)
        {
            if (c.userId == 0)
            {
                GameUser u = new GameUser { id = ++lastUserId };
                users[u.id] = u;
                c.userId = u.id;
            }
            return c.userId;
        }

        string PlayerId(GameConnection c) { return UserId(c).ToString(CultureInfo.InvariantCulture); }

        string PlayerName(GameConnection c)
        {
            string n;
            if (c.properties.TryGetValue("n", out n) && !string.IsNullOrEmpty(n)) return n;
            GameUser u;
            if (users.TryGetValue(UserId(c), out u) && !string.IsNullOrEmpty(u.username)) return u.username;
            return "Player " + UserId(c);
        }

        JToken SetProperties(GameConnection c, JToken data)
        {
            JObject o = data as JObject;
            if (o == null) return Fail("No properties");
            foreach (JProperty p in o.Properties())
            {
                string value = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None);
                c.properties[p.Name] = value;
                if (p.Name == "user_id") Claim(c, Int(p.Value));
            }
            return Ok("Properties set");
        }

        JToken RoomList(GameConnection c)
        {
            JArray list = new JArray();
            foreach (GameRoom r in rooms.Values)
            {
                if (!r.IsVisible || !r.isOpen || r.players.Count >= r.maxPlayers) continue;
                list.Add(new JObject
                {
                    ["id"] = r.id,
                    ["playerCount"] = r.players.Count,
                    ["maxPlayers"] = r.maxPlayers,
                    ["customRoomProperties"] = Properties(r.properties),
                });
            }
            JObject answer = new JObject { ["rooms"] = list };
            c.Send("GetRoomList", answer);
            return answer;
        }

        JToken CreateRoom(GameConnection c, JToken data)
        {
            string name = Str(data, "roomName");
            if (string.IsNullOrEmpty(name) || rooms.ContainsKey(name))
            {
                JObject failed = Fail(string.IsNullOrEmpty(name) ? "A room needs a name" : "A room named " + name + " already exists");
                c.Send("OnCreateRoomFailed", failed);
                return failed;
            }
            Claim(c, Int(data, "user_id"));
            Leave(c);
            GameRoom room = new GameRoom { id = name, maxPlayers = Math.Max(1, Int(data, "maxPlayers", 2)), invitedUserId = Int(data, "user_id2") };
            JObject props = data == null ? null : data["customRoomProperties"] as JObject;
            if (props != null)
                foreach (JProperty p in props.Properties())
                    room.properties[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None);
            rooms[name] = room;
            room.players.Add(c);
            c.room = room;
            string me = PlayerId(c);
            c.Send("OnCreatedRoom", Snapshot(room, me, "Room created"));
            JObject joined = Snapshot(room, me, "Joined room " + name);
            c.Send("OnJoinedRoom", joined);
            if (room.invitedUserId != 0) Challenge(c, room);
            return joined;
        }

        // Asks the invited friend's sockets to play; tells the challenger when the friend can't.
        void Challenge(GameConnection from, GameRoom room)
        {
            List<GameConnection> friend = connections.Where(x => x != from && x.userId == room.invitedUserId).ToList();
            string reason = null;
            if (friend.Count == 0) reason = "Your friend is not online.";
            else if (friend.All(x => x.room != null)) reason = "Your friend is playing another game.";
            if (reason != null)
            {
                from.Send("manage response", new JObject { ["status"] = false, ["message"] = reason, ["data"] = UserId(from) });
                return;
            }
            JObject request = new JObject
            {
                ["status"] = true,
                ["message"] = PlayerName(from) + " challenged you",
                ["data"] = new JObject
                {
                    ["user"] = new JObject { ["id"] = UserId(from), ["username"] = PlayerName(from) },
                    ["roomName"] = room.id,
                },
            };
            foreach (GameConnection f in friend) if (f.room == null) f.Send("challenge request", request);
        }

        JToken JoinRoom(GameConnection c, JToken data)
        {
            string name = Str(data, "roomName");
            Claim(c, Int(data, "user_id"));
            GameRoom room;
            string reason = null;
            if (string.IsNullOrEmpty(name) || !rooms.TryGetValue(name, out room)) { reason = "Room " + name + " does not exist"; room = null; }
            else if (room.players.Contains(c)) reason = null;
            else if (!room.isOpen || room.players.Count >= room.maxPlayers) reason = "Room " + name + " is full";
            else if (room.invitedUserId != 0 && room.invitedUserId != UserId(c)) reason = "Room " + name + " is private";
            if (reason != null)
            {
                JObject failed = Fail(reason);
                c.Send("OnJoinRoomFailed", failed);
                return failed;
            }
            if (!room.players.Contains(c))
            {
                Leave(c);
                room.players.Add(c);
                c.room = room;
            }
            string me = PlayerId(c);
            JObject joined = Snapshot(room, me, "Joined room " + name);
            c.Send("OnJoinedRoom", joined);
            foreach (GameConnection p in room.players.ToArray()) p.Send("OnPlayerConnected", Snapshot(room, me, PlayerName(c) + " joined"));
            if (room.players.Count >= room.maxPlayers && !room.gameStarted)
            {
                room.isOpen = false;
                room.gameStarted = true;
                foreach (GameConnection p in room.players.ToArray()) p.Send("OnGameStarted", Snapshot(room, me, "Game started"));
            }
            return joined;
        }

        // Takes the socket out of its room; the others get OnPlayerDisconnected with the room as it was,
        // the leaver still listed (the client removes it). An empty room is gone.
        void Leave(GameConnection c)
        {
            GameRoom room = c.room;
            if (room == null) return;
            JObject before = Snapshot(room, PlayerId(c), PlayerName(c) + " left");
            room.players.Remove(c);
            c.room = null;
            if (room.players.Count == 0) { rooms.Remove(room.id); return; }
            foreach (GameConnection p in room.players.ToArray()) p.Send("OnPlayerDisconnected", before);
        }

        // A challenged friend's answer ("accept", else declined) to the challenge's room.
        JToken Answer(GameConnection c, JToken data)
        {
            string status = Str(data, "status");
            string name = Str(data, "roomName");
            GameRoom room;
            if (name == null || !rooms.TryGetValue(name, out room))
            {
                JObject gone = new JObject { ["status"] = false, ["message"] = "The challenge is no longer available.", ["data"] = UserId(c) };
                c.Send("manage response", gone);
                return gone;
            }
            if (status == "accept")
            {
                if (!room.players.Contains(c))
                {
                    JObject failed = new JObject { ["status"] = false, ["message"] = "Could not join the challenge.", ["data"] = UserId(c) };
                    c.Send("manage response", failed);
                    return failed;
                }
                JObject accepted = new JObject { ["status"] = true, ["message"] = PlayerName(c) + " accepted the challenge", ["data"] = UserId(c) };
                foreach (GameConnection p in room.players.ToArray()) p.Send("manage response", accepted);
                return accepted;
            }
            foreach (GameConnection p in room.players.ToArray())
                if (p != c) p.Send("manage response", new JObject { ["status"] = false, ["message"] = PlayerName(c) + " declined your challenge", ["data"] = UserId(p) });
            room.invitedUserId = -1;
            return Ok("Declined");
        }

        // {"methodName":m,"data":{...,"roomName":r}} or {"methodName":m,"roomName":r}: event m with the
        // data (or the whole message) goes to the room's other sockets, or to all of them.
        JToken Relay(GameConnection c, JToken data, bool toAll)
        {
            string method = Str(data, "methodName");
            if (string.IsNullOrEmpty(method)) return Fail("No methodName");
            JToken payload = data["data"] is JObject ? data["data"] : data;
            string name = Str(payload, "roomName") ?? Str(data, "roomName");
            GameRoom room = null;
            if (name == null || !rooms.TryGetValue(name, out room) || !room.players.Contains(c)) room = c.room;
            if (room == null) return Fail("Not in a room");
            int sent = 0;
            foreach (GameConnection p in room.players.ToArray())
                if (toAll || p != c) { p.Send(method, payload); sent++; }
            return new JObject { ["status"] = true, ["message"] = "Sent", ["count"] = sent };
        }

        JObject Snapshot(GameRoom room, string playerId, string message)
        {
            JArray players = new JArray();
            foreach (GameConnection p in room.players)
            {
                JObject props = Properties(p.properties);
                props["user_id"] = PlayerId(p);
                players.Add(new JObject { ["id"] = PlayerId(p), ["customPlayerProperties"] = props });
            }
            return new JObject
            {
                ["status"] = true,
                ["message"] = message,
                ["playerId"] = playerId,
                ["room"] = new JObject
                {
                    ["id"] = room.id,
                    ["roomOptions"] = new JObject
                    {
                        ["isVisible"] = room.IsVisible,
                        ["isOpen"] = room.isOpen,
                        ["gameStarted"] = room.gameStarted,
                        ["maxPlayers"] = room.maxPlayers,
                        ["customRoomProperties"] = Properties(room.properties),
                    },
                    ["playerList"] = players,
                },
            };
        }

        // ---- HTTP API ----

        // user/login: finds the user by Facebook id, else by device id, else makes one.
        public JObject Login(IDictionary<string, string> form)
        {
            lock (gate)
            {
                string fb = Get(form, "facebook_id"), device = Get(form, "device_id"), name = Get(form, "username");
                GameUser u = null;
                if (fb.Length > 0) u = users.Values.FirstOrDefault(x => x.facebookId == fb);
                if (u == null && device.Length > 0) u = users.Values.FirstOrDefault(x => x.deviceId == device && (fb.Length == 0 || x.facebookId.Length == 0));
                bool created = u == null;
                if (created) { u = new GameUser { id = ++lastUserId }; users[u.id] = u; }
                if (fb.Length > 0) u.facebookId = fb;
                if (device.Length > 0) u.deviceId = device;
                if (name.Length > 0) u.username = name;
                if (form.ContainsKey("data")) u.data = form["data"];
                return new JObject
                {
                    ["response"] = Response(true, created ? "User registered" : "User logged in"),
                    ["data"] = UserJson(u),
                };
            }
        }

        // user/online-playing: which of these Facebook ids have a socket here, "online" or "playing".
        public JObject OnlinePlaying(IDictionary<string, string> form)
        {
            lock (gate)
            {
                HashSet<string> ids = new HashSet<string>(Get(form, "friends").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()));
                JArray online = new JArray();
                foreach (GameUser u in users.Values)
                {
                    if (u.facebookId.Length == 0 || !ids.Contains(u.facebookId)) continue;
                    List<GameConnection> live = connections.Where(c => c.userId == u.id).ToList();
                    if (live.Count == 0) continue;
                    online.Add(new JObject
                    {
                        ["facebook_id"] = u.facebookId,
                        ["id"] = u.id,
                        ["status"] = live.Any(c => c.room != null) ? "playing" : "online",
                        ["username"] = u.username,
                        ["profile_link"] = httpUrl + "portraits/" + u.id.ToString(CultureInfo.InvariantCulture) + ".png",
                    });
                }
                return new JObject { ["response"] = Response(true, online.Count + " friends online"), ["data"] = online };
            }
        }

        static readonly string[] FirstNames = { "Aarav", "Maya", "Liam", "Sofia", "Noah", "Zara", "Ethan", "Isla", "Omar", "Chloe", "Ravi", "Emma", "Lucas", "Anika", "Leo", "Mia" };
        static readonly string[] LastNames = { "Patel", "Smith", "Garcia", "Khan", "Müller", "Rossi", "Kim", "Silva", "Brown", "Sato" };

        // The random profile: {"results":[{"name":{..},"picture":{..},..}]}, a new person each time.
        public JObject RandomProfile()
        {
            lock (gate)
            {
                bool female = random.Next(2) == 0;
                string first = FirstNames[random.Next(FirstNames.Length)], last = LastNames[random.Next(LastNames.Length)];
                int portrait = random.Next(1, 100);
                string pic = httpUrl + "portraits/" + portrait.ToString(CultureInfo.InvariantCulture) + ".png";
                JObject person = new JObject
                {
                    ["gender"] = female ? "female" : "male",
                    ["name"] = new JObject { ["title"] = female ? "ms" : "mr", ["first"] = first, ["last"] = last },
                    ["email"] = (first + "." + last).ToLowerInvariant() + "@example.com",
                    ["picture"] = new JObject { ["large"] = pic, ["medium"] = pic, ["thumbnail"] = pic },
                };
                return new JObject { ["results"] = new JArray(person), ["info"] = new JObject { ["results"] = 1, ["seed"] = random.Next().ToString("x", CultureInfo.InvariantCulture) } };
            }
        }

        // The fake-or-real report: kept, and counted per user.
        public JObject FakeOrReal(IDictionary<string, string> form)
        {
            lock (gate)
            {
                string who = Get(form, "emailId"), stat = Get(form, "oponentStat").ToUpperInvariant();
                if (stat != "FAKE" && stat != "REAL")
                    return new JObject { ["response"] = Response(false, "oponentStat must be FAKE or REAL") };
                reports.Add(new JObject { ["emailId"] = who, ["oponentStat"] = stat });
                int fake = reports.Count(r => (string)r["emailId"] == who && (string)r["oponentStat"] == "FAKE");
                int real = reports.Count(r => (string)r["emailId"] == who && (string)r["oponentStat"] == "REAL");
                return new JObject
                {
                    ["response"] = Response(true, "Opponent recorded"),
                    ["data"] = new JObject { ["emailId"] = who, ["fake"] = fake, ["real"] = real },
                };
            }
        }

        // ---- for tests and logs ----

        public JArray ReportsJson() { lock (gate) return (JArray)reports.DeepClone(); }

        public JArray LogJson() { lock (gate) return (JArray)log.DeepClone(); }

        // ---- helpers ----

        JObject UserJson(GameUser u)
        {
            List<GameConnection> live = connections.Where(c => c.userId == u.id).ToList();
            return new JObject
            {
                ["id"] = u.id,
                ["facebook_id"] = u.facebookId,
                ["device_id"] = u.deviceId,
                ["username"] = u.username,
                ["profile_link"] = httpUrl + "portraits/" + u.id.ToString(CultureInfo.InvariantCulture) + ".png",
                ["status"] = live.Count == 0 ? "offline" : live.Any(c => c.room != null) ? "playing" : "online",
                ["data"] = u.data,
            };
        }

        // The envelope of the user endpoints' answers: status 1 on success, 0 on failure.
        static JObject Response(bool status, string message) { return new JObject { ["status"] = status ? 1 : 0, ["message"] = message }; }
        static JObject Ok(string message) { return new JObject { ["status"] = true, ["message"] = message }; }
        static JObject Fail(string message) { return new JObject { ["status"] = false, ["message"] = message }; }

        static JObject Properties(Dictionary<string, string> d)
        {
            JObject o = new JObject();
            foreach (KeyValuePair<string, string> p in d) o[p.Key] = p.Value;
            return o;
        }

        static string Get(IDictionary<string, string> form, string key)
        {
            string v;
            return form != null && form.TryGetValue(key, out v) && v != null ? v : "";
        }

        static string Str(JToken data, string key)
        {
            JObject o = data as JObject;
            JToken t = o == null ? null : o[key];
            if (t == null || t.Type == JTokenType.Null) return null;
            return t.Type == JTokenType.String ? (string)t : t.ToString(Newtonsoft.Json.Formatting.None);
        }

        static int Int(JToken data, string key, int otherwise = 0)
        {
            JObject o = data as JObject;
            JToken t = o == null ? null : o[key];
            return t == null ? otherwise : Int(t, otherwise);
        }

        static int Int(JToken t, int otherwise = 0)
        {
            if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return (int)(double)t;
            int v;
            return t.Type == JTokenType.String && int.TryParse((string)t, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : otherwise;
        }
    }
}
