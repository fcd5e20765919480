using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The room's manager: publishes the local player's properties, the world camera, end-game panel and
/// kill messages.
/// </summary>
public class Scr_Connect : Photon.MonoBehaviour
{
	public static Scr_Connect In;
	public GameObject panel_EndGame, cam_World;
	public Text txt_messkill;

	void Awake()
	{
		In = this;
		// An empty hand is marked as an empty slot is.
		ExitGames.Client.Photon.Hashtable playerCustomProperty = new ExitGames.Client.Photon.Hashtable();
		playerCustomProperty.Add("hero", PlayerPrefs.GetInt("hero"));
		playerCustomProperty.Add("gun", string.Empty);
		playerCustomProperty.Add("hp", 200);
		playerCustomProperty.Add("def", 0);
		PhotonNetwork.player.SetCustomProperties(playerCustomProperty);
	}

	public void OnCam_Worl()
	{
		cam_World.active = true;
	}

	[PunRPC]
	public void get_messkkill(PhotonPlayer killer, PhotonPlayer dead)
	{
		txt_messkill.text = killer.NickName + " kill " + dead.NickName;
	}
}
