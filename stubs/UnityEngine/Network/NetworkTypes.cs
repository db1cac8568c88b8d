// Stand-in for the value types of Unity's legacy networking: NetworkPlayer, NetworkViewID, [RPC],
// RPCMode, NetworkConnectionError, NetworkDisconnection, NetworkMessageInfo.
using System;

namespace UnityEngine
{
    // A peer of the game: 0 is the server, clients are numbered from 1; -1 before any connection.
    public struct NetworkPlayer
    {
        internal readonly int index;
        internal NetworkPlayer(int index) { this.index = index; }

        public override string ToString() { return index.ToString(); }
        public override bool Equals(object other) { return other is NetworkPlayer && ((NetworkPlayer)other).index == index; }
        public override int GetHashCode() { return index; }
    }

    // Names a NetworkView on every peer: here derived from the path of its GameObject in the scene.
    public struct NetworkViewID
    {
        internal readonly string key;
        internal NetworkViewID(string key) { this.key = key; }
        public override string ToString() { return "ViewID " + key; }
        public override bool Equals(object other) { return other is NetworkViewID && ((NetworkViewID)other).key == key; }
        public override int GetHashCode() { return key == null ? 0 : key.GetHashCode(); }
    }

    // Marks a method that NetworkView.RPC may call.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPCAttribute : Attribute { }

    public enum RPCMode { Server = 0, Others = 1, All = 2 }

    public enum NetworkConnectionError
    {
        NoError = 0,
        ConnectionFailed = 15,
        AlreadyConnectedToServer = 16,
        TooManyConnectedPlayers = 18,
        AlreadyConnectedToAnotherServer = -1,
        CreateSocketOrThreadFailure = -2,
        IncorrectParameters = -3,
        EmptyConnectTarget = -4,
    }

    public enum NetworkDisconnection { LostConnection = 11, Disconnected = 12 }

    // Passed as the last argument of an [RPC] method that declares it.
    public struct NetworkMessageInfo
    {
    }
}
