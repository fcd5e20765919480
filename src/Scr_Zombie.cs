/*
 * A networked zombie with hit points that an RPC can destroy.
 */
using UnityEngine;

public class Scr_Zombie : Photon.MonoBehaviour
{
	public int hp;

	[PunRPC]
	public void DestroyRpc()
	{
		PhotonNetwork.Destroy(gameObject);
	}
}
