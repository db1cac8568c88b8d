/// <summary>
/// A friend's presence in the chat. The numbers are the status numbers Photon Chat sends
/// (ChatApiManager sets and reads them as int): offline 0, online 2, playing 6.
/// </summary>
public enum UserChatStatus
{
    OFFLINE = 0,
    ONLINE = 2,
    PLAYING = 6
}
