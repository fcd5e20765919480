/*
 * Rocket logic that runs only on the owning client. It detonates when a short raycast in Update
 * hits something or when a timed Invoke of getdestory fires. ChackATK_Boom damages players and
 * zombies within 6 units and then removes the rocket over the network. OnDestroy then spawns the
 * explosion effect on each client.
 */
using UnityEngine;
using System.Collections;

public class Scr_AMMRPG : Photon.MonoBehaviour
{
	public float speed_bullet;
	Rigidbody rb;
	public Vector3 target_position;

	void Awake()
	{
		if (!photonView.isMine)
			return;

		// Fallback detonation 5 seconds after spawn if the probe in Update has not hit anything
		// first.
		Invoke("getdestory", 5);
	}

	public void getdestory ()
	{
		if (bome == false && photonView.isMine)
		{
			// Setting bome also stops Update's probe from detonating again.
			bome = true;
			StartCoroutine("ChackATK_Boom");
		}
		else
		{
			StartCoroutine("ChackATK_Boom");
		}
		Invoke("getdestory", 10);
	}

	IEnumerator ChackATK_Boom()
	{
		// Each collider is handled on its own, so an object with several tagged colliders is hit
		// once per collider.
		Collider[] targetsInRadius = Physics.OverlapSphere(transform.position, 6);
		
		for (int i = 0; i < targetsInRadius.Length; i++)
		{

			if (targetsInRadius[i].transform.tag == "Player")
			{
				// The player is not changed here; a Dmg_Shoot RPC carrying 100 goes to the client
				// that owns that player.
				targetsInRadius[i].transform.GetComponent<Scr_Player>().photonView.RPC("Dmg_Shoot", targetsInRadius[i].transform.GetComponent<Scr_Player>().photonView.owner, 100);
			}
			if (targetsInRadius[i].transform.tag == "Zombie")
			{
				// Zombie hp drops only on this client; at 0 or below the local kill counter rises
				// and the master client is asked to run DestroyRpc.
				targetsInRadius[i].transform.GetComponent<Scr_Zombie>().hp -= 100;
				if (targetsInRadius[i].transform.GetComponent<Scr_Zombie>().hp <= 0)
				{
					Sui_player.In.player_kill++;
					Sui_player.In.txt_kill.text = Sui_player.In.player_kill + " Kill";

					targetsInRadius[i].transform.GetComponent<Scr_Zombie>().photonView.RPC("DestroyRpc", PhotonTargets.MasterClient, new object[0]);
				}
			}
		}
		yield return new WaitForSeconds(0.1f);

		PhotonNetwork.Destroy(gameObject);
	}

	void OnDestroy()
	{
		// Runs on every client as the rocket is removed; the effect is cleared after 3 seconds.
		GameObject boombullet = Instantiate(Resources.Load("amm_rpgbome"), transform.position, Quaternion.identity) as GameObject;
		Destroy(boombullet, 3);
	}

	bool bome;
	void Update()
	{
		if (!photonView.isMine)
			return;

		float probeDistance = 1f;
		RaycastHit hit;
		// Short probe ahead of the nose; the first hit within 1 unit detonates.
		if (!bome && Physics.Raycast(transform.position + transform.forward, transform.forward * 2, out hit, probeDistance))
		{
			getdestory();
		}

		transform.Translate(Vector3.forward * Time.deltaTime * speed_bullet);
	}
}
