// Part of the Photon cloud stand-in (not of Photon Chat): another chat user of the in-process PhotonCloud, played
// by a test through the cloud's own calls. Its calls take effect at once; what the server sends it is recorded.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon.Chat;

public sealed class PhotonRemoteChatUser : IChatPeer
{
    public sealed class Message
    {
        public string Sender;
        public object Content;
        public string Channel;
        public override string ToString() { return Sender + "@" + Channel + ": " + Content; }
    }

    readonly PhotonCloud cloud;

    // Connects to PhotonCloud.Instance as userId (Online).
    public PhotonRemoteChatUser(string userId)
    {
        UserId = userId;
        cloud = PhotonCloud.Instance;
        if (!cloud.ChatConnect(this)) throw new InvalidOperationException("The Photon cloud is not reachable.");
    }

    public string UserId { get; private set; }

    string IChatPeer.ChatUserId { get { return UserId; } }

    // The last status received of each friend (ChatUserStatus values or the application's own).
    public readonly Dictionary<string, int> FriendStatus = new Dictionary<string, int>();

    // Private messages received, those this user sent included (as the server echoes them).
    public readonly List<Message> PrivateMessages = new List<Message>();
    public readonly List<Message> ChannelMessages = new List<Message>();

    // Called as each private message from another user arrives, so a test can answer it.
    public event Action<Message> PrivateMessageReceived;

    public void SetOnlineStatus(int status, object message = null) { cloud.ChatSetStatus(this, status, message, message == null); }
    public void AddFriends(params string[] friends) { cloud.ChatAddFriends(this, friends); }
    public void SendPrivateMessage(string target, object message) { cloud.ChatSendPrivate(this, target, message); }
    public void Subscribe(params string[] channels) { cloud.ChatSubscribe(this, channels); }
    public void PublishMessage(string channel, object message) { cloud.ChatPublish(this, channel, message); }
    public void Disconnect() { cloud.ChatDisconnect(this); }

    void IChatPeer.StatusUpdate(string user, int status, bool gotMessage, object message) { FriendStatus[user] = status; }

    void IChatPeer.PrivateMessage(string sender, object message, string channelName)
    {
        var m = new Message { Sender = sender, Content = message, Channel = channelName };
        PrivateMessages.Add(m);
        if (sender != UserId && PrivateMessageReceived != null) PrivateMessageReceived(m);
    }

    void IChatPeer.ChannelMessage(string channelName, string sender, object message)
    {
        ChannelMessages.Add(new Message { Sender = sender, Content = message, Channel = channelName });
    }
}
