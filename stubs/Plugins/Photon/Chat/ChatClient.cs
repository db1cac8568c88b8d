// Stands in for Photon Chat's ChatClient: a chat connection to the PhotonCloud that the first game on this
// machine serves (a CloudLink to PhotonCloudServer); the listener's callbacks wait until the application calls
// Service(), as with Photon.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient
    {
        readonly IChatClientListener listener;
        readonly List<Action> pending = new List<Action>();
        CloudLink cloud;

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
            State = ChatState.Uninitialized;
        }

        public ChatState State { get; private set; }
        public string UserId { get; private set; }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        // Connects on the next Service(): OnChatStateChange and OnConnected.
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
            {
                listener.DebugReturn(DebugLevel.WARNING, "Connect() ignored: the chat client is already connected or connecting.");
                return false;
            }
            UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            // Connect goes straight from Uninitialized or Disconnected to ConnectingToFrontEnd,
            // then to ConnectedToFrontEnd on the next Service(). Photon Chat instead first
            // connects to its name server and authenticates there, passing through states that
            // this ChatState does not have.
            ChangeState(ChatState.ConnectingToFrontEnd);
            pending.Add(() =>
            {
                if (State != ChatState.ConnectingToFrontEnd) return;
                try { cloud = new CloudLink(); }
                catch (System.Net.Sockets.SocketException)
                {
                    State = ChatState.Disconnected;
                    listener.OnChatStateChange(State);
                    listener.OnDisconnected();
                    return;
                }
                cloud.Send("chatConnect", new JObject { ["user"] = UserId });
                State = ChatState.ConnectedToFrontEnd;
                listener.OnChatStateChange(State);
                listener.OnConnected();
            });
            return true;
        }

        void ChangeState(ChatState state)
        {
            State = state;
            pending.Add(() => listener.OnChatStateChange(state));
        }

        // Delivers what arrived since the last call, on the caller's thread.
        public void Service()
        {
            if (cloud != null)
                foreach (JObject e in cloud.TakeEvents())
                {
                    if ((string)e["ev"] == "status") pending.Add(() => listener.OnStatusUpdate((string)e["user"], (int)e["status"], (bool)e["got"], CloudCodec.Read(e["message"])));
                    if ((string)e["ev"] == "private") pending.Add(() => listener.OnPrivateMessage((string)e["sender"], CloudCodec.Read(e["message"]), (string)e["channel"]));
                }
            if (pending.Count == 0) return;
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action a in due) a();
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            if (cloud != null) cloud.Close();
            cloud = null;
            State = ChatState.Disconnecting;
            pending.Add(() =>
            {
                State = ChatState.Disconnected;
                listener.OnChatStateChange(State);
                listener.OnDisconnected();
            });
        }

        bool Ready(string operation)
        {
            if (CanChat) return true;
            listener.DebugReturn(DebugLevel.ERROR, operation + " called while not connected to the chat front end (" + State + ").");
            return false;
        }

        // The server reports the friends who are online at once and every later change of their status.
        public bool AddFriends(string[] friends)
        {
            if (!Ready("AddFriends") || friends == null) return false;
            cloud.Send("chatFriends", new JObject { ["friends"] = new JArray(friends) });
            return true;
        }

        // Keeps the status message as it was.
        public bool SetOnlineStatus(int status) { return SetOnlineStatus(status, null, true); }
        public bool SetOnlineStatus(int status, object message, bool skipMessage)
        {
            if (!Ready("SetOnlineStatus")) return false;
            cloud.Send("chatStatus", new JObject { ["status"] = status, ["message"] = CloudCodec.Write(message), ["skip"] = skipMessage });
            return true;
        }

        // The target gets OnPrivateMessage, and so does this client.
        public bool SendPrivateMessage(string target, object message)
        {
            if (!Ready("SendPrivateMessage") || string.IsNullOrEmpty(target)) return false;
            cloud.Send("chatPrivate", new JObject { ["target"] = target, ["message"] = CloudCodec.Write(message) });
            return true;
        }

        // No history is kept, so messagesFromHistory brings nothing.
        public bool Subscribe(string[] channels, int messagesFromHistory)
        {
            if (!Ready("Subscribe")) return false;
            if (channels == null || channels.Length == 0)
            {
                listener.DebugReturn(DebugLevel.WARNING, "Subscribe can't be called for empty or null channels-list.");
                return false;
            }
            string[] names = channels.ToArray();
            // The results are known at once here, from one blocking call to the served cloud,
            // whereas Photon gets them later from the server. OnSubscribed still waits for the
            // next Service().
            bool[] results = cloud.Call("chatSubscribe", new JObject { ["channels"] = new JArray(names) })["results"].ToObject<bool[]>();
            pending.Add(() => listener.OnSubscribed(names, results));
            return true;
        }
    }
}
