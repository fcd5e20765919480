using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The local player's HUD: kills, players in the room, HP bar and the panel of pick buttons.
/// </summary>
public class Sui_player : MonoBehaviour
{
	public static Sui_player In;
	public Text txt_kill, txt_player;
	public Image img_hp;
	public GameObject panel_itemPick;
	public int player_kill;

	void Awake()
	{
		In = this;
	}
}
