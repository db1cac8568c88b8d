// Stands in for Photon Chat's IChatClientListener, ChatState, ChatChannel, AuthenticationValues and ChatUserStatus.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.Chat
{
    // The callbacks of a ChatClient, called from its Service().
    public interface IChatClientListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnDisconnected();
        void OnConnected();
        void OnChatStateChange(ChatState state);
        void OnGetMessages(string channelName, string[] senders, object[] messages);
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnUnsubscribed(string[] channels);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected }

    // The statuses the chat server knows; other values are the application's own.
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
        public const int Away = 3;
        public const int DND = 4;
        public const int LFG = 5;
        public const int Playing = 6;
    }

    public class AuthenticationValues
    {
        public AuthenticationValues() { }
        public AuthenticationValues(string userId) { UserId = userId; }

        public string UserId { get; set; }
    }

    // A channel's messages as received (a public channel, or the private one with another user).
    public class ChatChannel
    {
        public ChatChannel(string name) { Name = name; }

        public readonly string Name;
        public readonly List<string> Senders = new List<string>();
        public readonly List<object> Messages = new List<object>();
        public bool IsPrivate { get; internal set; }
        public int MessageCount { get { return Messages.Count; } }

        internal void Add(string sender, object message)
        {
            Senders.Add(sender);
            Messages.Add(message);
        }
    }
}
