using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game's behaviour, tested on the example's scene: Player1 (local, master) at 0 and Player2 at x 50.
public class GameTests
{
	readonly PhotonPlayer me, other;
	readonly GameObject mine, theirs;
	readonly Table table;

	/// <summary>
	/// Order matters: Join must come before LoadScene, since LoadScene reads playerList[0] and
	/// Scr_Connect's Awake, run when the roots are activated, writes PhotonNetwork.player's
	/// properties; the board is found before any frame runs, while it is still active.
	/// </summary>
	public GameTests()
	{
		Engine.Clear();
		me = Example.Join("Player1", "Player2");
		other = PhotonNetwork.playerList[1];
		Example.LoadScene();
		table = GameObject.Find("panel_ScoreBoard").GetComponent<Table>();
		mine = Example.SpawnPlayer(me, new Vector3(0, 0, 0));
		theirs = Example.SpawnPlayer(other, new Vector3(50, 0, 0));
	}

	static Sui_player Hud => Sui_player.In;
	Scr_Player Mine => mine.GetComponent<Scr_Player>();
	Scr_Player Theirs => theirs.GetComponent<Scr_Player>();
	static void Run(float seconds) => Example.Run(seconds);
	static void Click(Component c) => c.GetComponent<Button>().onClick.Invoke();
	static Mesh MeshOf(Component c) => c.GetComponent<MeshFilter>().sharedMesh;
	static Mesh HeroOf(Component c) => c.GetComponent<SkinnedMeshRenderer>().sharedMesh;
	static Transform Slot(int i) => GameObject.Find("Panel_Box").transform.GetChild(i);
	/// <summary>
	/// Walks the pick panel and every object under it, inactive ones included, collecting pick
	/// buttons.
	/// </summary>
	static Scr_Btn_PickItem[] Picks => Hud.panel_itemPick.transform.GetComponentsInChildren<Scr_Btn_PickItem>();

	// A networked object of the local player's, with a collider and a mesh.
	T Spawn<T>(string tag, float x, float z) where T : Component
	{
		GameObject g = new GameObject(tag);
		g.tag = tag;
		g.transform.position = new Vector3(x, 0, z);
		g.AddComponent<PhotonView>().owner = me;
		g.AddComponent<Collider>();
		g.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		return g.AddComponent<T>();
	}

	/// <summary>
	/// Placed at the origin, where the local player stands, so the two touch on the next frame; 30
	/// is the count a pickup should add.
	/// </summary>
	Item_Gun Item(string tag, string name, bool auto_pick)
	{
		Item_Gun item = Spawn<Item_Gun>(tag, 0, 0);
		item.item_name = name;
		item.item_num = 30;
		item.auto_pick = auto_pick;
		return item;
	}

	/// <summary>
	/// Two frames let the trigger fire and the button appear; Single also checks that exactly one
	/// pick button exists.
	/// </summary>
	Scr_Btn_PickItem PickButton(string tag, string name)
	{
		Item(tag, name, false);
		Run(0.04f);
		return Picks.Single();
	}

	[Fact]
	public void LocalPlayerSpawns()
	{
		// The offline flag is set for the first frame only and cleared afterwards so later tests
		// see 0; hero 1 is expected to select child 2 of obj_Hero_copy.
		PlayerPrefs.SetInt("offline", 1);
		PlayerPrefs.SetInt("hero", 1);
		Run(0.02f);
		PlayerPrefs.SetInt("offline", 0);
		Transform hero = Mine.obj_Hero_copy.transform.GetChild(2);
		Assert.True(HeroOf(hero) == HeroOf(Mine.obj_Hero_me.transform) && Mine.player_hand.GetComponent<Scr_Hand>() != null);
		Assert.Same(hero.GetComponent<SkinnedMeshRenderer>().material, Mine.obj_Hero_me.GetComponent<SkinnedMeshRenderer>().material);
		Assert.Equal(("0 Kill", 200, false), (Hud.txt_kill.text, Mine.player_hp, mine.GetComponent<NetworkCullingHandler>().enabled));
		// i % 4 cycles the four weapons over five slots, so slot 4 holds Pistol again; each click
		// should publish that slot's name as "gun".
		for (int i = 0; i < 5; i++)
		{
			Mine.BoxName[i] = Load_GameData.In.BoxObj[i % 4].name;
			Click(Slot(i));
			Assert.Equal(Mine.BoxName[i], me.CustomProperties["gun"]);
		}
	}

	[Fact]
	public void RemotePlayerSpawns()
	{
		// Set before the first frame, so the remote player's first update reads hero 2, which is
		// expected to select child 3.
		other.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "hero", 2 }, { "gun", "Rifle" }, { "hp", 150 }, { "def", 5 } });
		Run(0.02f);
		Scr_Player p = Theirs;
		Assert.False(p.client_canvasControl.active || p.client_uicamera.active || p.cam1.gameObject.active);
		Assert.False(theirs.GetComponent<FP_CameraLook>().enabled || theirs.GetComponent<FP_FootSteps>().enabled
			|| theirs.GetComponent<FP_Input>().enabled || theirs.GetComponent<FP_FastTurn>().enabled);
		Assert.Equal((2, "Rifle", 150, 5), (p.player_hero, p.player_gun_Photon, p.player_hp, p.player_def));
		Assert.Same(HeroOf(p.obj_Hero_copy.transform.GetChild(3)), HeroOf(p.obj_Hero_me.transform));
	}

	[Fact]
	public void HudAndSlotsRefreshEverySecond()
	{
		Run(0.02f);
		Mine.BoxName[0] = "Rifle";
		Mine.BoxName[1] = "Stick";
		Hud.player_kill = 150;
		// Two seconds cover two refreshes: the room shows 2 players, slot 0 gets a mesh copied
		// from Rifle (BoxObj index 1), the unknown "Stick" gets no child, and 150 kills is capped
		// at 99 and published.
		Run(2);
		Assert.Equal(("#2", 1, 0), (Hud.txt_player.text, Slot(0).childCount, Slot(1).childCount));
		Assert.Same(MeshOf(Load_GameData.In.BoxObj[1].transform), MeshOf(Slot(0).GetChild(0)));
		Assert.Equal((99, 99), (Hud.player_kill, me.CustomProperties["kill"]));
	}

	[Fact]
	public void EquipAWeaponFromASlot()
	{
		Run(0.02f);
		// Slot 0 holds a name that is not a weapon and slot 1 is empty, so neither click should
		// change "gun" from "".
		Mine.BoxName[0] = "Stick";
		Mine.BoxName[2] = "Shotgun";
		Click(Slot(0));
		Click(Slot(1));
		Assert.Equal("", me.CustomProperties["gun"]);
		Click(Slot(2));
		Run(0.02f);
		Transform hand = Mine.player_hand.transform;
		Assert.Equal("Shotgun", Enumerable.Range(0, hand.childCount).Select(hand.GetChild).Single(c => c.gameObject.active).gameObject.name);
	}

	[Fact]
	public void ShotDamageAndDeath()
	{
		Run(0.02f);
		// Acting as Player2 makes it the RPC sender; the RPC to me runs as Player1 and switches
		// back. 50 damage leaves 150 of 200, so the bar reads 0.75; 150 more reaches 0 and kills.
		PhotonNetwork.player = other;
		mine.GetComponent<PhotonView>().RPC("Dmg_Shoot", me, 50);
		Assert.Equal((150, 0.75f), (Mine.player_hp, Hud.img_hp.fillAmount));
		mine.GetComponent<PhotonView>().RPC("Dmg_Shoot", me, 150);
		PhotonNetwork.player = me;
		Assert.True(Mine.obj_Hero_me.GetComponent<Animator>().GetBool("Death_b") && Scr_Connect.In.cam_World.active);
		Assert.False(mine.GetComponent<FP_Controller>().enabled || mine.GetComponent<FP_CameraLook>().enabled);
		Assert.Equal(("Death", "1 Kill", "Player2 kill Player1"), (mine.tag, Hud.txt_kill.text, Scr_Connect.In.txt_messkill.text));
		// The end-game panel must not appear by 2.9 s after death but must by 3.1 s, when the
		// player object is also gone.
		Run(2.9f);
		Assert.False(Scr_Connect.In.panel_EndGame.active);
		Run(0.2f);
		Assert.True(Scr_Connect.In.panel_EndGame.active && mine == null);
	}

	[Fact]
	public void ZombieBites()
	{
		// Zombies at distances 1.5, 2 and 3 from the player, none close enough for a trigger; one
		// frame later hp is expected to be 180.
		Spawn<Scr_Zombie>("Zombie", 1.5f, 0);
		Spawn<Scr_Zombie>("Zombie", 0, -2);
		Spawn<Scr_Zombie>("Zombie", 0, 3);
		Run(0.02f);
		Assert.Equal(180, Mine.player_hp);
		Mine.player_hp = 20;
		// From 20 hp a second of bites reaches 0 with no killer, so the kill text stays "0 Kill"
		// and no kill message is shown.
		Run(1);
		Assert.Equal((0, "Death", "0 Kill", ""), (Mine.player_hp, mine.tag, Hud.txt_kill.text, Scr_Connect.In.txt_messkill.text));
		Assert.True(Mine.obj_Hero_me.GetComponent<Animator>().GetBool("Death_b"));
		Run(3);
		Assert.True(mine == null);
	}

	[Fact]
	public void WalkOntoAFloorItem()
	{
		Run(0.02f);
		Item_Gun ammo = Item("ItemAmm", "Bullets", true), gun = Item("ItemGun", "Rifle", false);
		// A second stack of the same ammo merges into one bag entry: 30 + 30 = 60.
		Item("ItemAmm", "Bullets", true);
		Run(0.02f);
		Assert.True(ammo == null);
		Assert.Equal(60, mine.GetComponent<Scr_BagItem>().items.Single(i => i.item_name == "Bullets").item_num);
		Assert.Same(gun.gameObject, Picks.Single().itempick_obj);
		// Moving 10 units away ends the touch, which should remove the pick button and clear
		// wait_pick.
		mine.transform.position = new Vector3(0, 0, 10);
		Run(0.02f);
		Assert.True(Picks.Length == 0 && !gun.wait_pick);
	}

	[Fact]
	public void PickButtonTakesTheItem()
	{
		Run(0.02f);
		// With slot 0 taken, the Rifle goes into slot 1, the first empty one.
		Mine.BoxName[0] = "Pistol";
		Scr_Btn_PickItem button = PickButton("ItemGun", "Rifle");
		GameObject gun = button.itempick_obj;
		Assert.Same(MeshOf(gun.transform), MeshOf(button.transform.GetChild(0)));
		Click(button);
		Run(0.02f);
		Assert.Equal(new[] { "Pistol", "Rifle", "", "", "" }, Mine.BoxName);
		Assert.True(gun == null && button == null);

		Click(PickButton("ItemAmm", "Bullets"));
		Run(0.02f);
		Assert.Equal(30, mine.GetComponent<Scr_BagItem>().items.Single().item_num);

		// Left unclicked for 10 s, the RPG button should be removed and its item freed to be
		// picked again.
		button = PickButton("ItemGun", "RPG");
		Item_Gun unused = button.itempick_obj.GetComponent<Item_Gun>();
		Run(10);
		Assert.True(button == null && !unused.wait_pick);
	}

	[Fact]
	public void PickButtonForAHeldGunOrAFullBag()
	{
		Run(0.02f);
		// A Rifle already in slot 3 means the floor Rifle is used up without a second copy; with
		// all five slots full, both the item and its button remain.
		Mine.BoxName[3] = "Rifle";
		Click(PickButton("ItemGun", "Rifle"));
		Run(0.02f);
		Assert.Empty(GameObject.FindGameObjectsWithTag("ItemGun"));
		Assert.Equal(new[] { "", "", "", "Rifle", "" }, Mine.BoxName);

		for (int i = 0; i < 5; i++) Mine.BoxName[i] = "Pistol";
		Scr_Btn_PickItem button = PickButton("ItemGun", "Rifle");
		Click(button);
		Run(0.02f);
		Assert.DoesNotContain("Rifle", Mine.BoxName);
		Assert.False(button.itempick_obj == null || button == null);
	}

	[Fact]
	public void MapBoundsAndHpBar()
	{
		Run(0.02f);
		// Each coordinate is clamped to the map: 300 to 250, -20 to -5 and -900 to -250; 50 of 200
		// hp gives a bar of 0.25.
		mine.transform.position = new Vector3(300, -20, -900);
		Mine.player_hp = 50;
		Run(0.02f);
		Assert.Equal((new Vector3(250, -5, -250), 0.25f), (mine.transform.position, Hud.img_hp.fillAmount));
	}

	[Fact]
	public void Bullet()
	{
		Scr_AMM1 bullet = Spawn<Scr_AMM1>("Bullet", 0, 20);
		// At speed 10 for 1 s the bullet moves from z 20 to 30 along its forward axis; moved to
		// 0.5 from Player2, it touches and is destroyed.
		bullet.speed_bullet = 10;
		Run(1);
		Assert.Equal(30, bullet.transform.position.z, 3);
		bullet.transform.position = new Vector3(50, 0, 0.5f);
		Run(0.02f);
		Assert.True(bullet == null);
	}

	[Fact]
	public void RocketFuseHitsPlayersAndZombiesNearby()
	{
		Run(0.02f);
		Scr_Zombie zombie = Spawn<Scr_Zombie>("Zombie", 44, 0);
		zombie.hp = 100;
		// At 0.2 a second the rocket goes from z -1 to 0 by its 5 s fuse, 3 units from Player2 and
		// the zombie and 47 from Player1: only the first two are hit, Player2 losing 100 hp.
		Scr_AMMRPG rocket = Spawn<Scr_AMMRPG>("Rocket", 47, -1);
		rocket.speed_bullet = 0.2f;
		Run(4.9f);
		Assert.Equal(200, Theirs.player_hp);
		Run(0.2f);
		Assert.Equal(0, rocket.transform.position.z, 1);
		Assert.Equal((100, 200, "1 Kill"), (Theirs.player_hp, Mine.player_hp, Hud.txt_kill.text));
		Assert.True(zombie == null);
		Run(0.1f);
		// The explosion object exists 0.1 s after the blast and is gone within 3 s.
		Assert.True(rocket == null && GameObject.Find("amm_rpgbome") != null);
		Run(3);
		Assert.Null(GameObject.Find("amm_rpgbome"));
	}

	[Fact]
	public void RocketHitAhead()
	{
		Scr_Zombie zombie = Spawn<Scr_Zombie>("Zombie", 0, 20);
		zombie.hp = 150;
		// At 10 units a second the rocket comes within 1 unit of the zombie at z 20 before 0.5 s,
		// taking 100 of its 150 hp.
		Scr_AMMRPG rocket = Spawn<Scr_AMMRPG>("Rocket", 0, 15);
		rocket.speed_bullet = 10;
		Run(0.5f);
		Assert.True(rocket == null);
		Assert.Equal(50, zombie.hp);
	}

	[Fact]
	public void Dynamite()
	{
		Scr_DynamiteBoom dynamite = Spawn<Scr_DynamiteBoom>("Dynamite", 0, 30);
		// The fuse fires between 4.9 and 5.1 s and leaves the same explosion object as the rocket.
		Run(4.9f);
		Assert.False(dynamite == null);
		Run(0.2f);
		Assert.True(dynamite == null && GameObject.Find("amm_rpgbome") != null);
		Run(3);
		Assert.Null(GameObject.Find("amm_rpgbome"));
	}

	[Fact]
	public void PlayerSync()
	{
		Run(0.02f);
		mine.transform.position = new Vector3(0, 0, 10);
		mine.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
		// A writing stream records position then rotation, the order a reading stream gives them
		// back.
		PhotonStream write = new PhotonStream(true, null);
		mine.GetComponent<Scr_Player_Photon>().OnPhotonSerializeView(write, new PhotonMessageInfo());
		Assert.Equal(new object[] { mine.transform.position, mine.transform.rotation }, write.ToArray());

		theirs.transform.position = new Vector3(10, 0, 10);
		theirs.GetComponent<Scr_Player_Photon>().OnPhotonSerializeView(new PhotonStream(false, write.ToArray()), new PhotonMessageInfo());
		// One frame moves Player2 a tenth of the way from x 10 to 0, to 9, and turns its forward
		// part of the way toward the yaw of 90 degrees.
		Run(0.02f);
		Assert.Equal(9, theirs.transform.position.x, 3);
		Assert.InRange(theirs.transform.forward.x, 0.25f, 0.35f);

		// At 16 units from the received position there is no smoothing; the player jumps straight
		// there.
		theirs.transform.position = new Vector3(16, 0, 10);
		Run(0.02f);
		Assert.Equal(new Vector3(0, 0, 10), theirs.transform.position);
	}

	[Fact]
	public void Scoreboard()
	{
		Hud.player_kill = 3;
		Run(0.02f);
		// The board is expected to be hidden after the first frame; showing it lists one row per
		// player with name and kills, the local player marked "(you)".
		Assert.False(table.gameObject.active);
		table.gameObject.SetActive(true);
		Run(0.02f);
		Transform rows = table.panel_ScoreBoard.transform;
		Assert.Equal(new[] { " (you) Player1", "3", " Player2", "0" },
			Enumerable.Range(0, rows.childCount).SelectMany(i => new[] { 0, 1 }.Select(j => rows.GetChild(i).GetChild(j).GetComponent<Text>().text)));
		// Toggling the board rebuilds it, now limited to one row by top.
		table.top = 1;
		table.gameObject.SetActive(false);
		table.gameObject.SetActive(true);
		Run(0.02f);
		Assert.Equal(1, rows.childCount);
		Click(table.BtnExit_ScoreBoard.transform);
		Assert.False(table.panel_ScoreBoard.active);
	}
}
