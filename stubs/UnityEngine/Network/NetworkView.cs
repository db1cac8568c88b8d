// Stand-in for Unity's NetworkView: RPC(name, mode, args) calls the [RPC] methods of the same-named
// method on the matching NetworkView's GameObject on the other games (and here, for RPCMode.All).
// A NetworkView is matched between games by the path of its GameObject in the scene.
using System.Collections.Generic;

namespace UnityEngine
{
    public class NetworkView : Behaviour
    {
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            Network.SendRPC(this, name, mode, args);
        }

        // The GameObject's path from its root, and which NetworkView of that GameObject this is.
        internal string Key
        {
            get
            {
                var names = new List<string>();
                for (Transform t = transform; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
                NetworkView[] views = gameObject.GetComponents<NetworkView>();
                int index = System.Array.IndexOf(views, this);
                return string.Join("/", names) + "#" + index;
            }
        }
    }
}
