using UnityEngine;

/// <summary>
/// A weapon (tag ItemGun) or ammo (tag ItemAmm) lying on the floor.
/// </summary>
public class Item_Gun : Photon.MonoBehaviour
{
	public bool auto_pick, wait_pick;
	public string item_name;
	public int item_type, item_num, item_code;

	public void GetDestroyRpc()
	{
		// Only the master client removes networked items.
		photonView.RPC("DestroyRpc", PhotonTargets.MasterClient);
	}

	[PunRPC]
	public void DestroyRpc()
	{
		PhotonNetwork.Destroy(gameObject);
	}
}
