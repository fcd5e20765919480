using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: joins the stand-in room, builds the scene and the players that Unity's
/// scene and player prefab would hold, and runs the frames. The tests reuse this scene.
/// </summary>
public static class Example
{
	public static void Main()
	{
		PhotonPlayer me = Join("Player1", "Player2");
		LoadScene();
		SpawnPlayer(me, new Vector3(0, 0, 0));
		SpawnPlayer(PhotonNetwork.playerList[1], new Vector3(20, 0, 0));
		Run(2);
		Console.WriteLine("players: " + Sui_player.In.txt_player.text + ", kills: " + Sui_player.In.txt_kill.text + ", HP bar: " + Sui_player.In.img_hp.fillAmount);
	}

	// Joins a room of these players; the first is the local one and the master. Each other player's
	// client publishes its properties as Scr_Connect does for the local one.
	public static PhotonPlayer Join(params string[] names)
	{
		PhotonNetwork.playerList = names.Select(n => new PhotonPlayer(n)).ToArray();
		PhotonNetwork.player = PhotonNetwork.playerList[0];
		PhotonNetwork.inRoom = true;
		foreach (PhotonPlayer p in PhotonNetwork.playerList.Skip(1))
			p.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "hero", 0 }, { "gun", "" }, { "hp", 200 }, { "def", 0 } });
		return PhotonNetwork.player;
	}

	public static void Run(float seconds)
	{
		for (int i = 0; i < Math.Round(seconds / 0.02f); i++) Engine.Frame(0.02f);
	}

	// Objects are built inactive under an inactive root, then activated, as a scene loads.
	static GameObject Obj(string name, GameObject parent = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent?.transform, false);
		go.SetActive(parent != null && active);
		return go;
	}

	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component => Obj(name, parent, active).AddComponent<T>();

	public static void LoadScene()
	{
		GameObject hud = Obj("HUD"), data = Obj("Load_GameData"), net = Obj("Scr_Connect"), board = Obj("panel_ScoreBoard"), exit = Obj("BtnExit_ScoreBoard");
		Sui_player ui = hud.AddComponent<Sui_player>();
		ui.txt_kill = Add<Text>("txt_kill", hud);
		ui.txt_player = Add<Text>("txt_player", hud);
		ui.img_hp = Add<Image>("img_hp", hud);
		ui.panel_itemPick = Obj("panel_itemPick", hud);
		GameObject box = Obj("Panel_Box", hud);
		for (int i = 0; i < Scr_Player.numItemSlots; i++) Add<Button>("slot" + i, box);

		data.AddComponent<Load_GameData>().BoxObj = new[] { "Pistol", "Rifle", "Shotgun", "RPG" }.Select(n => Add<MeshFilter>(n, data)).Select(w =>
		{
			w.sharedMesh = new Mesh();
			return w.gameObject;
		}).ToArray();

		net.AddComponent<PhotonView>().owner = PhotonNetwork.playerList[0];
		Scr_Connect connect = net.AddComponent<Scr_Connect>();
		connect.panel_EndGame = Obj("panel_EndGame", hud, false);
		connect.cam_World = Add<Camera>("cam_World", net, false).gameObject;
		connect.txt_messkill = Add<Text>("txt_messkill", hud);

		exit.AddComponent<Button>();
		Table table = board.AddComponent<Table>();
		table.panel_ScoreBoard = board;
		table.BtnExit_ScoreBoard = exit;
		table.top = 10;

		foreach (GameObject root in new[] { hud, data, net, exit, board }) root.SetActive(true);
	}

	public static GameObject SpawnPlayer(PhotonPlayer owner, Vector3 at)
	{
		GameObject p = Obj("Player");
		p.tag = "Player";
		p.transform.position = at;
		p.AddComponent<PhotonView>().owner = owner;
		Scr_Player player = p.AddComponent<Scr_Player>();
		foreach (Type t in new[] { typeof(Scr_Player_Photon), typeof(Scr_BagItem), typeof(Collider), typeof(NetworkCullingHandler),
			typeof(FP_Controller), typeof(FP_Input), typeof(FP_CameraLook), typeof(FP_FootSteps), typeof(FP_FastTurn) })
			p.AddComponent(t);

		player.cam1 = Add<Camera>("cam1", p);
		player.obj_Hero_me = Add<Animator>("obj_Hero_me", p).gameObject;
		player.obj_Hero_me.AddComponent<SkinnedMeshRenderer>();
		// One child before the heroes: Scr_Player takes child hero + 1.
		player.obj_Hero_copy = Obj("obj_Hero_copy", p);
		for (int i = 0; i < 4; i++)
		{
			SkinnedMeshRenderer hero = Add<SkinnedMeshRenderer>("hero" + i, player.obj_Hero_copy);
			hero.sharedMesh = new Mesh();
			hero.material = new Material();
		}
		player.player_hand = Add<Scr_Hand>("hand", p).gameObject;
		foreach (GameObject weapon in Load_GameData.In.BoxObj) Obj(weapon.name, player.player_hand, false);
		player.client_canvasControl = Obj("client_canvasControl", p);
		player.client_uicamera = Obj("client_uicamera", p);
		p.SetActive(true);
		return p;
	}
}
