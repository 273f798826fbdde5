// stand-in for Photon PUN (classic) and its server: one process holds every player's objects.
// an rpc calls the [PunRPC] method on the object itself, and the host hands streams on with Send and Receive.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PunRPC : Attribute { }

public struct PhotonMessageInfo { }

public class PhotonPlayer { }

public class PhotonView : UnityEngine.MonoBehaviour
{
    public PhotonPlayer owner;
    public bool isMine => owner == PhotonNetwork.player;

    public void RPC(string methodName, PhotonPlayer target, params object[] parameters)
    {
        foreach (Component c in gameObject.components.ToArray())
        {
            MethodInfo method = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && method.IsDefined(typeof(PunRPC))) method.Invoke(c, parameters);
        }
    }
}

public class PhotonStream
{
    public readonly bool isWriting;
    internal List<object> Data;
    int Read;

    public PhotonStream(bool write, params object[] data)
    {
        isWriting = write;
        Data = new List<object>(data);
    }

    public void SendNext(object value) => Data.Add(value);
    public object ReceiveNext() => Data[Read++];
}

public static class PhotonNetwork
{
    public static PhotonPlayer player = new PhotonPlayer();
    public static bool inRoom = true;

    static PhotonView[] Views(PhotonPlayer owner) => Loop.Components.OfType<PhotonView>().Where(v => v && v.owner == owner).ToArray();

    public static void DestroyPlayerObjects(PhotonPlayer owner)
    {
        foreach (PhotonView view in Views(owner))
            UnityEngine.Object.Destroy(view.gameObject);
    }

    public static void LeaveRoom(bool becomeInactive) => inRoom = false;

    static void Serialize(PhotonView view, PhotonStream stream)
    {
        foreach (Component c in view.gameObject.components.ToArray())
            Loop.Call(c, "OnPhotonSerializeView", stream, new PhotonMessageInfo());
    }

    // host: what the local player's views write this send
    public static List<object> Send()
    {
        PhotonStream stream = new PhotonStream(true);
        foreach (PhotonView view in Views(player))
            Serialize(view, stream);
        return stream.Data;
    }

    // host: a stream received from the server for a remote view
    public static void Receive(PhotonView view, params object[] data) => Serialize(view, new PhotonStream(false, data));
}

namespace Photon
{
    public class MonoBehaviour : UnityEngine.MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
