// Stand-in for Photon PUN (classic API) and its NetworkCullingHandler: one process plays every client
// of the room, with no sockets. An RPC runs at once on the view's GameObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public new object this[object key] { get => TryGetValue(key, out object v) ? v : null; set => base[key] = value; }
	}
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour
	{
		public PhotonView photonView => GetComponent<PhotonView>();
	}
}

public class PunRPCAttribute : Attribute { }
public enum PhotonTargets { All, AllBuffered, MasterClient }
public struct PhotonMessageInfo { public PhotonPlayer sender; }
public class NetworkCullingHandler : UnityEngine.MonoBehaviour { }

public interface IPunObservable
{
	void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}

public class PhotonPlayer
{
	public string NickName;
	public ExitGames.Client.Photon.Hashtable CustomProperties = new ExitGames.Client.Photon.Hashtable();
	public PhotonPlayer(string nickName) { NickName = nickName; }
	public string name => NickName;
	public bool IsLocal => this == PhotonNetwork.player;
	public bool IsMasterClient => PhotonNetwork.playerList.FirstOrDefault() == this;
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
	}
}

public static class PhotonNetwork
{
	public static PhotonPlayer player;
	public static PhotonPlayer[] playerList = new PhotonPlayer[0];
	public static bool inRoom;
	/// <summary>
	/// Removes the object in this process only, with no owner check and nothing sent to other
	/// clients as in PUN.
	/// </summary>
	public static void Destroy(GameObject targetGo) => UnityEngine.Object.Destroy(targetGo);
}

public class PhotonView : Component
{
	public PhotonPlayer owner;
	public bool isMine => owner == PhotonNetwork.player;

	/// <summary>
	/// The target is ignored: the method runs once here, with the local player as sender, whereas
	/// PUN sends the call to the clients the target names.
	/// </summary>
	public void RPC(string methodName, PhotonTargets target, params object[] parameters) => Run(methodName, parameters, PhotonNetwork.player);

	// Runs on the target player's client: as that player, then back.
	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
	{
		PhotonPlayer caller = PhotonNetwork.player;
		PhotonNetwork.player = targetPlayer;
		Run(methodName, parameters, caller);
		PhotonNetwork.player = caller;
	}

	void Run(string methodName, object[] parameters, PhotonPlayer sender)
	{
		foreach (UnityEngine.MonoBehaviour m in gameObject.components.OfType<UnityEngine.MonoBehaviour>().ToArray())
			foreach (MethodInfo mi in m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (mi.Name == methodName && mi.IsDefined(typeof(PunRPCAttribute)))
				{
					ParameterInfo[] ps = mi.GetParameters();
					bool info = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
					mi.Invoke(m, BindingFlags.DoNotWrapExceptions, null, info ? parameters.Append(new PhotonMessageInfo { sender = sender }).ToArray() : parameters, null);
				}
	}
}

public class PhotonStream
{
	readonly List<object> data;
	int next;
	public PhotonStream(bool write, object[] incoming) { isWriting = write; data = new List<object>(incoming ?? new object[0]); }
	public bool isWriting { get; }
	public object ReceiveNext() => data[next++];
	public object[] ToArray() => data.ToArray();
	public void Serialize(ref Vector3 obj) => Pass(ref obj);
	public void Serialize(ref Quaternion obj) => Pass(ref obj);

	void Pass<T>(ref T obj)
	{
		if (isWriting) data.Add(obj);
		else obj = (T)ReceiveNext();
	}
}
