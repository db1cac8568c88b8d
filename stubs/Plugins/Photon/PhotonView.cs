// Stands in for PUN's PhotonView, Photon.MonoBehaviour, [PunRPC], PhotonTargets, PhotonMessageInfo and PhotonStream.
using System;

// Marks a method that other clients may call through PhotonView.RPC.
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient }

// Who sent an RPC and when; passed as the last argument to RPC methods that declare it.
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    readonly double sentTime;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp)
    {
        sender = player;
        sentTime = timestamp;
    }

    public override string ToString() { return "[PhotonMessageInfo: Sender='" + sender + "' Timestamp=" + sentTime + "]"; }
}

// The stream of an observed view's OnPhotonSerializeView; no view is observed here, so nothing is streamed.
public class PhotonStream { }

namespace Photon
{
    // PUN's base class for scripts that use Photon.
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
    }
}

// Identifies an object across the clients of a room by its viewID (set in the scene); RPCs go to the
// [PunRPC] methods of the scripts on the GameObject that has the view with the same viewID on each client.
public class PhotonView : Photon.MonoBehaviour
{
    public int viewID { get; set; }

    // Calls methodName on the targets: All runs it here at once and sends it to the others;
    // MasterClient runs it here when this client is the master.
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PunClient.Local.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }

    public override string ToString() { return "View (" + viewID + ") on " + (gameObject != null ? gameObject.name : "null"); }
}
