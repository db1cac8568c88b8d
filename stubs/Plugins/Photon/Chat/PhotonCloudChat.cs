// Stands in for the Photon Chat server, as part of the served PhotonCloud: connected users, their online
// status sent to those who have them as friends, private messages, and public channels.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.Chat;

// What the chat server tells a connected chat user: a game's ChatClient, through its CloudConnection.
internal interface IChatPeer
{
    string ChatUserId { get; }
    void StatusUpdate(string user, int status, bool gotMessage, object message);
    void PrivateMessage(string sender, object message, string channelName);
}

public sealed partial class PhotonCloud
{
    sealed class ChatSession
    {
        internal IChatPeer Peer;
        internal readonly HashSet<string> Friends = new HashSet<string>();
    }

    readonly List<ChatSession> chatSessions = new List<ChatSession>();
    readonly Dictionary<string, int> chatStatus = new Dictionary<string, int>();
    readonly Dictionary<string, object> chatStatusMessage = new Dictionary<string, object>();

    // A chat user's status as friends see it: Offline when not connected or Invisible.
    public int GetChatStatus(string userId)
    {
        int status;
        if (userId == null || !chatSessions.Any(s => s.Peer.ChatUserId == userId) || !chatStatus.TryGetValue(userId, out status)) return ChatUserStatus.Offline;
        return status == ChatUserStatus.Invisible ? ChatUserStatus.Offline : status;
    }

    ChatSession Session(IChatPeer p) { return chatSessions.FirstOrDefault(s => s.Peer == p); }

    // A user is Online when it connects.
    internal void ChatConnect(IChatPeer p)
    {
        if (Session(p) != null) return;
        chatSessions.Add(new ChatSession { Peer = p });
        if (chatSessions.Count(s => s.Peer.ChatUserId == p.ChatUserId) == 1)
        {
            chatStatus[p.ChatUserId] = ChatUserStatus.Online;
            chatStatusMessage.Remove(p.ChatUserId);
            TellFriendsOf(p.ChatUserId, false);
        }
    }

    internal void ChatDisconnect(IChatPeer p)
    {
        ChatSession s = Session(p);
        if (s == null) return;
        chatSessions.Remove(s);
        if (chatSessions.Any(x => x.Peer.ChatUserId == p.ChatUserId)) return;
        chatStatus.Remove(p.ChatUserId);
        chatStatusMessage.Remove(p.ChatUserId);
        TellFriendsOf(p.ChatUserId, false);
    }

    internal void ChatSetStatus(IChatPeer p, int status, object message, bool skipMessage)
    {
        if (Session(p) == null) return;
        chatStatus[p.ChatUserId] = status;
        if (!skipMessage) chatStatusMessage[p.ChatUserId] = message;
        TellFriendsOf(p.ChatUserId, !skipMessage);
    }

    // Friends who are online are reported at once; later changes come as they happen.
    internal void ChatAddFriends(IChatPeer p, string[] friends)
    {
        ChatSession s = Session(p);
        if (s == null || friends == null) return;
        foreach (string f in friends)
        {
            if (f == null || !s.Friends.Add(f)) continue;
            int status = GetChatStatus(f);
            if (status == ChatUserStatus.Offline) continue;
            object message;
            bool gotMessage = chatStatusMessage.TryGetValue(f, out message);
            p.StatusUpdate(f, status, gotMessage, message);
        }
    }

    void TellFriendsOf(string userId, bool withMessage)
    {
        int status = GetChatStatus(userId);
        object message = null;
        bool gotMessage = withMessage && chatStatusMessage.TryGetValue(userId, out message);
        foreach (ChatSession s in chatSessions.ToArray())
            if (s.Friends.Contains(userId)) s.Peer.StatusUpdate(userId, status, gotMessage, message);
    }

    // Goes to every session of the target and, as Photon does, back to the sender's.
    internal void ChatSendPrivate(IChatPeer p, string target, object message)
    {
        if (Session(p) == null || target == null) return;
        string channel = p.ChatUserId + ":" + target;
        foreach (ChatSession s in chatSessions.ToArray())
            if (s.Peer.ChatUserId == target || s.Peer.ChatUserId == p.ChatUserId) s.Peer.PrivateMessage(p.ChatUserId, message, channel);
    }

    internal bool[] ChatSubscribe(IChatPeer p, string[] channels)
    {
        ChatSession s = Session(p);
        return channels.Select(c => s != null && c != null).ToArray();
    }
}
