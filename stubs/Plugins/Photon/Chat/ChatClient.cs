// Stands in for Photon Chat's ChatClient: a chat connection to the in-process PhotonCloud; the listener's
// callbacks wait until the application calls Service(), as with Photon.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon.Chat
{
    public class ChatClient : IChatPeer
    {
        readonly IChatClientListener listener;
        readonly List<Action> pending = new List<Action>();
        PhotonCloud cloud;
        bool registered;

        public ChatClient(IChatClientListener listener)
        {
            this.listener = listener;
            State = ChatState.Uninitialized;
        }

        public ChatState State { get; private set; }
        public string UserId { get; private set; }
        public bool CanChat { get { return State == ChatState.ConnectedToFrontEnd; } }

        string IChatPeer.ChatUserId { get { return UserId; } }

        // Connects on the next Service(): OnChatStateChange and OnConnected.
        public bool Connect(string appId, string appVersion, AuthenticationValues authValues)
        {
            if (State != ChatState.Uninitialized && State != ChatState.Disconnected)
            {
                listener.DebugReturn(DebugLevel.WARNING, "Connect() ignored: the chat client is already connected or connecting.");
                return false;
            }
            UserId = authValues != null && !string.IsNullOrEmpty(authValues.UserId) ? authValues.UserId : Guid.NewGuid().ToString();
            cloud = PhotonCloud.Instance;
            ChangeState(ChatState.ConnectingToFrontEnd);
            pending.Add(() =>
            {
                if (State != ChatState.ConnectingToFrontEnd) return;
                cloud.ChatConnect(this);
                registered = true;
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
            if (pending.Count == 0) return;
            Action[] due = pending.ToArray();
            pending.Clear();
            foreach (Action a in due) a();
        }

        public void Disconnect()
        {
            if (State == ChatState.Uninitialized || State == ChatState.Disconnected || State == ChatState.Disconnecting) return;
            if (registered) cloud.ChatDisconnect(this);
            registered = false;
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
            cloud.ChatAddFriends(this, friends);
            return true;
        }

        // Keeps the status message as it was.
        public bool SetOnlineStatus(int status) { return SetOnlineStatus(status, null, true); }
        public bool SetOnlineStatus(int status, object message, bool skipMessage)
        {
            if (!Ready("SetOnlineStatus")) return false;
            cloud.ChatSetStatus(this, status, message, skipMessage);
            return true;
        }

        // The target gets OnPrivateMessage, and so does this client.
        public bool SendPrivateMessage(string target, object message)
        {
            if (!Ready("SendPrivateMessage") || string.IsNullOrEmpty(target)) return false;
            cloud.ChatSendPrivate(this, target, message);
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
            bool[] results = cloud.ChatSubscribe(this, names);
            pending.Add(() => listener.OnSubscribed(names, results));
            return true;
        }

        void IChatPeer.StatusUpdate(string user, int status, bool gotMessage, object message)
        {
            pending.Add(() => listener.OnStatusUpdate(user, status, gotMessage, message));
        }

        void IChatPeer.PrivateMessage(string sender, object message, string channelName)
        {
            pending.Add(() => listener.OnPrivateMessage(sender, message, channelName));
        }
    }
}
