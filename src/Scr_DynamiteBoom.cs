/*
 * The owner removes the networked dynamite 5 seconds after spawn, and each client then shows a
 * 3-second explosion.
 */
using UnityEngine;

public class Scr_DynamiteBoom : Photon.MonoBehaviour {
	void Start()
	{
		Invoke("DestoryTime", 5);
	}
	void OnDestroy()
	{
		GameObject boombullet = Instantiate(Resources.Load("amm_rpgbome"), transform.position, Quaternion.identity) as GameObject;
		Destroy(boombullet, 3);
	}
	void DestoryTime()
	{
		if (photonView.isMine)
		{
			PhotonNetwork.Destroy(this.gameObject);
		}
	}
}
