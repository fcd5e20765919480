/*
 * Scoreboard that rebuilds its rows each time it is enabled. It reads every Photon player's "kill"
 * custom property, sorts the players by it in descending order, and shows at most top rows. The
 * exit button is rewired in Start and shown only while the board is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
public class Table : MonoBehaviour 
{
	public struct Table_score
	{
		public string info_player;
		public int score;
	}
	public Text[] info_player_text;
	public int top;
	public GameObject panel_ScoreBoard,BtnExit_ScoreBoard;
	void Start () 
	{
		// OnEnable has already run once before Start if the object began active; hiding it here
		// waits for the next enable.
		gameObject.SetActive(false);
		// Clearing listeners first keeps repeated wiring from stacking duplicate calls.
		BtnExit_ScoreBoard.transform.GetComponent<Button>().onClick.RemoveAllListeners();
		BtnExit_ScoreBoard.transform.GetComponent<Button>().onClick.AddListener(() => { Btn_Exit(); });
	}
	void Btn_Exit()
	{
		panel_ScoreBoard.SetActive(false);
	}
	private void OnDisable()
	{
		BtnExit_ScoreBoard.SetActive(false);	
	}
	private void OnEnable()
	{
		BtnExit_ScoreBoard.SetActive(true);	
		if (PhotonNetwork.inRoom)
		{
			for (int i = 0; i < panel_ScoreBoard.transform.childCount; i++)
			{
				// Destroy is deferred to the end of the frame, so childCount does not shrink
				// during this loop.
				Destroy(panel_ScoreBoard.transform.GetChild(i).gameObject);
			}

			List<Table_score> score = new List<Table_score>();
			foreach (PhotonPlayer p in PhotonNetwork.playerList)
			{
				// A player without a "kill" property scores 0.
				int point = p.CustomProperties.ContainsKey("kill") ? (int)p.CustomProperties["kill"] : 0;

				string isMaster = p.IsMasterClient ? string.Empty : string.Empty;
				string localPlayer = p.IsLocal ? "(you) " : string.Empty;
				// For the local player this gives a leading space, "(you) " and then the nickname.
				string txt = string.Format("{0} {1}", isMaster, localPlayer + p.NickName);

				score.Add(new Table_score { info_player = txt, score = point });
			}

			// The sort is stable, so tied scores keep playerList order.
			var selectSort = score.OrderByDescending(s => s.score);

			for (int n = 0; n < selectSort.Count(); n++)
			{
				// With 5 players and top 3, rows 0 to 2 are built; a top of 0 shows none, and a
				// negative top shows all.
				if (n == top)
					break;

				GameObject new_info_player = Instantiate(Resources.Load("ScoreBoard/obj_tableboard")) as GameObject;
				new_info_player.transform.SetParent(panel_ScoreBoard.transform,false);
				// Child 0 of the row prefab gets the name and child 1 gets the score.
				new_info_player.transform.GetChild(0).transform.GetComponent<Text>().text = selectSort.ElementAt(n).info_player;
				new_info_player.transform.GetChild(1).transform.GetComponent<Text>().text = "" + selectSort.ElementAt(n).score;
			}
		}
	}
}
