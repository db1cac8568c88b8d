// Stands in for Photon Chat's IChatClientListener, ChatState, ChatChannel, AuthenticationValues and ChatUserStatus.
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
        void OnPrivateMessage(string sender, object message, string channelName);
        void OnSubscribed(string[] channels, bool[] results);
        void OnStatusUpdate(string user, int status, bool gotMessage, object message);
    }

    public enum ChatState { Uninitialized, ConnectingToFrontEnd, ConnectedToFrontEnd, Disconnecting, Disconnected }

    // The statuses the chat server knows; other values are the application's own.
    public static class ChatUserStatus
    {
        public const int Offline = 0;
        public const int Invisible = 1;
        public const int Online = 2;
    }

    public class AuthenticationValues
    {
        public AuthenticationValues(string userId) { UserId = userId; }

        public string UserId { get; set; }
    }

    // A chat channel (a public channel, or the private one with another user); the game only declares one.
    public class ChatChannel
    {
    }
}
