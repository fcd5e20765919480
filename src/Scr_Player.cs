/*
 * Drives one networked player avatar: the owning client applies its hero skin, binds the item-slot
 * buttons, sets HP and runs a once-per-second zombie damage check, while other clients switch off
 * camera, UI and input and read hero, gun, HP and defence from the owner's Photon custom
 * properties. Damage arrives through the Dmg_Shoot RPC or the zombie check, and at zero HP the
 * avatar plays its death animation, stops moving, is tagged "Death" on all clients and is
 * network-destroyed three seconds later. Every frame, on every client, the held gun model follows
 * the owner's "gun" property, which Btn_slot writes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PhotonView))]
[RequireComponent(typeof(Scr_Player))]
public class Scr_Player : Photon.MonoBehaviour
{
    /// <summary>
    /// Sets the length of BoxName, and so how many Panel_Box children reSlot and the button loop in
    /// Start index (children 0 to 4).
    /// </summary>
    public const int numItemSlots = 5;
    public Camera cam1;
    /// <summary>
    /// The HP bar treats 200 as full: fill is player_hp / 200, so 150 HP shows 0.75.
    /// </summary>
    public int player_hp;
    public int player_def;
    public int player_hero;
    /// <summary>
    /// player_gun is the model currently shown, and player_gun_Photon is the latest "gun" property;
    /// getSwod swaps models only when they differ.
    /// </summary>
    public string player_gun, player_gun_Photon;
    public GameObject player_hand;
    public GameObject Panel_Box;
    private int player_kill, player_top;
    /// <summary>
    /// Guards the death sequence so it runs once even if damage keeps arriving at or below zero HP.
    /// </summary>
    private bool player_die;

    public GameObject obj_Hero_me, obj_Hero_copy;
    public GameObject client_canvasControl;
    public GameObject client_uicamera;

    /// <summary>
    /// Item name per slot; a slot shows an icon only when its name matches an object in
    /// Load_GameData.In.BoxObj.
    /// </summary>
    public string[] BoxName = new string[numItemSlots];
    void Start()
    {
        if (photonView.isMine)
        {
            // An "offline" preference of 1 turns off the culling handler for the local player.
            if (PlayerPrefs.GetInt("offline") == 1)  {
                transform.GetComponent<NetworkCullingHandler>().enabled = false;
            }


            // The skin comes from child hero+1 of obj_Hero_copy, so hero 0 uses the second child;
            // remote copies index the same way with the "hero" property.
            obj_Hero_me.transform.GetComponent<SkinnedMeshRenderer>().sharedMesh = obj_Hero_copy.transform.GetChild(PlayerPrefs.GetInt("hero") + 1).transform.GetComponent<SkinnedMeshRenderer>().sharedMesh;
            obj_Hero_me.transform.GetComponent<SkinnedMeshRenderer>().material = obj_Hero_copy.transform.GetChild(PlayerPrefs.GetInt("hero") + 1).transform.GetComponent<SkinnedMeshRenderer>().material;

            player_hand = GetComponentInChildren<Scr_Hand>().gameObject;
            Sui_player.In.txt_kill.text = Sui_player.In.player_kill + " Kill";

            Panel_Box = GameObject.Find("Panel_Box");
            reSlot();
            for (int i=0;i< BoxName.Length; i++)
            {
                // Copied into a local so each lambda captures its own index; capturing i would
                // give every button the loop's final value, 5.
                int code = i;
                // Panel_Box is a scene object found by name, so listeners left from an earlier
                // binding are cleared before adding this player's.
                Panel_Box.transform.GetChild(i).transform.GetComponent<Button>().onClick.RemoveAllListeners();
                Panel_Box.transform.GetChild(i).transform.GetComponent<Button>().onClick.AddListener(() => Btn_slot(code));
            }
            // Starts at 200, the same value the HP bar divides by.
            player_hp = 200;
            // Started by name; the coroutine starts a new copy of itself each second.
            StartCoroutine("Zombie_ATK");
            
        }
        else
        {
            // Remote copies lose camera, UI and first-person components so only the local player's
            // view and input stay active on this client.
            client_canvasControl.active = false;
            client_uicamera.active = false;
            cam1.gameObject.active = false;
            transform.GetComponent<FP_CameraLook>().enabled = false;
            transform.GetComponent<FP_FootSteps>().enabled = false;
            transform.GetComponent<FP_Input>().enabled = false;
            transform.GetComponent<FP_FastTurn>().enabled = false;
            player_hero =(int)photonView.owner.CustomProperties["hero"];
            player_gun_Photon = photonView.owner.CustomProperties["gun"].ToString();
            player_hp = (int)photonView.owner.CustomProperties["hp"];
            player_def = (int)photonView.owner.CustomProperties["def"];

            obj_Hero_me.transform.GetComponent<SkinnedMeshRenderer>().sharedMesh = obj_Hero_copy.transform.GetChild(player_hero + 1).transform.GetComponent<SkinnedMeshRenderer>().sharedMesh;
            obj_Hero_me.transform.GetComponent<SkinnedMeshRenderer>().material = obj_Hero_copy.transform.GetChild(player_hero + 1).transform.GetComponent<SkinnedMeshRenderer>().material;
        }

    }

    /// <summary>
    /// Rebuilds the player-count label and slot icons, publishes the kill count, then schedules
    /// itself again after one second, so once called it repeats while the object exists.
    /// </summary>
    public void reSlot()
    {
        Sui_player.In.txt_player.text = "#" + GameObject.FindGameObjectsWithTag("Player").Length;
        
        // Removes the first child of each slot before rebuilding; Destroy takes effect at the end
        // of the frame.
        for (int i = 0; i < BoxName.Length; i++)
        {
            if (Panel_Box.transform.GetChild(i).transform.GetChildCount() > 0)
            {
               GameObject.Destroy(Panel_Box.transform.GetChild(i).transform.GetChild(0).gameObject);
            }
       }
         for (int i=0; i< BoxName.Length; i++)
         {
             if (BoxName[i] != string.Empty)
             {

                   GameObject boxObj = null;

                   // Linear search; the first BoxObj whose name matches is used.
                   foreach (GameObject item in Load_GameData.In.BoxObj)
                   {
                       if (item.name == BoxName[i])
                       {
                          boxObj = item;
                          break;
                       }
                    }

                    if (boxObj != null)
                    {
                        GameObject iconGun = Instantiate(Resources.Load("Swod/UI_Gun")) as GameObject;

                        // Parenting with false keeps the prefab's local values, then z is set to
                        // -3 inside the slot.
                        iconGun.transform.SetParent(Panel_Box.transform.GetChild(i).transform, false);
                        iconGun.transform.localPosition = new Vector3(0, 0, -3);
                        iconGun.transform.GetComponent<MeshFilter>().sharedMesh = boxObj.transform.GetComponent<MeshFilter>().sharedMesh;
                    }
             }

         }

        // Caps the kill count before publishing, so 120 is stored and sent as 99.
        if (Sui_player.In.player_kill > 99)
        {
            Sui_player.In.player_kill = 99;
        }
        // Only the "kill" key is sent, so other custom properties keep their values.
        ExitGames.Client.Photon.Hashtable playerCustomProperty = new ExitGames.Client.Photon.Hashtable();
        playerCustomProperty.Add("kill", Sui_player.In.player_kill);
        photonView.owner.SetCustomProperties(playerCustomProperty);

        Invoke("reSlot",1);
    }

    /// <summary>
    /// Damage is applied only on the owning client; other copies ignore the call. Example: 200 HP
    /// hit for 30 leaves 170 and a 0.85 bar, then DeadPlayer checks for death with the sender's
    /// info.
    /// </summary>
    [PunRPC]
    public void Dmg_Shoot(int argDmg, PhotonMessageInfo arg1)
    {
        if (!photonView.isMine)
            return;
        player_hp -= argDmg;

        Sui_player.In.img_hp.fillAmount = (float)player_hp/200;

        DeadPlayer(arg1);

        Debug.Log("DMG Player"+ arg1.sender.name);
        Debug.Log("DMG" + argDmg);


    }
    
    /// <summary>
    /// Runs the death sequence once when HP is at or below zero: freezes the avatar, switches to
    /// the world camera, tags it dead everywhere, credits the shooter and schedules destruction.
    /// </summary>
    public void DeadPlayer(PhotonMessageInfo arg1)
    {
        
        if (player_hp <= 0 && !player_die)
        {
            Sui_player.In.img_hp.fillAmount = 0;
            player_die = true;
            transform.GetComponentInChildren<Animator>().SetBool("Death_b", true);
            transform.GetComponent<FP_Controller>().enabled = false;
            transform.GetComponent<FP_Input>().enabled = false;
            transform.GetComponent<FP_FastTurn>().enabled = false;
            transform.GetComponent<FP_FootSteps>().enabled = false;
            transform.GetComponent<FP_CameraLook>().enabled = false;

            Scr_Connect.In.OnCam_Worl();
            // Buffered so players who join later also see this avatar tagged "Death".
            photonView.RPC("Death_Kill", PhotonTargets.AllBuffered);
            // Sent only to the shooter, so only that client's kill counter rises.
            photonView.RPC("Add_Kill", arg1.sender);

            // Sends the killer and victim to every client through the connection object.
            Scr_Connect.In.photonView.RPC("get_messkkill",PhotonTargets.All, arg1.sender, photonView.owner);


            //Delete
            Invoke("getDestory",3);
        }
    }

    /// <summary>
    /// Called three seconds after death: shows the end-game panel on this client and removes the
    /// avatar from the network.
    /// </summary>
    public void getDestory()
    {
        Scr_Connect.In.panel_EndGame.active = true;
        PhotonNetwork.Destroy(gameObject);
    }
    
    
    [PunRPC]
    public void Death_Kill(PhotonMessageInfo arg1)
    {
        transform.tag = "Death";
    }

    /// <summary>
    /// Runs on the shooter's client against its copy of the victim, tagging it dead and raising the
    /// shooter's own kill count, which reSlot later publishes.
    /// </summary>
    [PunRPC]
    public void Add_Kill(PhotonMessageInfo arg1)
    {
        transform.tag = "Death";
        Sui_player.In.player_kill++;
        Sui_player.In.txt_kill.text = Sui_player.In.player_kill + " Kill";

    }


    /// <summary>
    /// Publishes the slot's item as the "gun" property only when Load_GameData resolves its name to
    /// a code of 0 or more; getSwod on each client then swaps the model.
    /// </summary>
    public void Btn_slot(int code)
    {
        if (!photonView.isMine)
            return;
        if (Load_GameData.In.GetCodeFormName(BoxName[code])>=0)
        {
           
            ExitGames.Client.Photon.Hashtable playerCustomProperty = new ExitGames.Client.Photon.Hashtable();
            playerCustomProperty.Add("gun", BoxName[code]);
            photonView.owner.SetCustomProperties(playerCustomProperty);
        }
    }

    /// <summary>
    /// On the owner, touching a gun or ammo item either puts it straight in the bag and destroys it
    /// by RPC (auto_pick), or adds one pick button to the UI.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!photonView.isMine)
            return;
        if (other.tag == "ItemGun" || other.tag == "ItemAmm")
        {
            // Both tags are expected to carry an Item_Gun component.
            if (other.transform.GetComponent<Item_Gun>().auto_pick)
            {
                Item_Gun floorItem = other.transform.GetComponent<Item_Gun>();
                floorItem.wait_pick = true;
                transform.GetComponent<Scr_BagItem>().AddItem(floorItem.item_name, floorItem.item_type, floorItem.item_num);
                floorItem.GetDestroyRpc();
            }
            else
            {
                Item_Gun floorItem = other.transform.GetComponent<Item_Gun>();
                // wait_pick stops a second button appearing for the same item while one is shown.
                if (!floorItem.wait_pick)
                {
                 other.transform.GetComponent<Item_Gun>().wait_pick = true;
                 GameObject pickButton = Instantiate(Resources.Load("Button_Item")) as GameObject;
                 pickButton.transform.SetParent(Sui_player.In.panel_itemPick.transform,false);
                    pickButton.transform.GetComponent<Scr_Btn_PickItem>().itempick_obj = other.gameObject;
                    pickButton.transform.GetComponent<Scr_Btn_PickItem>().itempick_code = floorItem.item_code;
                    pickButton.transform.GetComponent<Scr_Btn_PickItem>().itempick_name = floorItem.item_name;
                    pickButton.transform.GetComponent<Scr_Btn_PickItem>().player_obj = gameObject;
                }
            }

           
           
        }
        

    }

    /// <summary>
    /// Leaving a pending item removes its pick button and clears wait_pick so it can be offered
    /// again.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (!photonView.isMine)
            return;
        if (other.tag == "ItemGun" || other.tag == "ItemAmm")
        {
            if (other.transform.GetComponent<Item_Gun>().wait_pick)
            {
                
                    Scr_Btn_PickItem[] itemPick = Sui_player.In.panel_itemPick.transform.GetComponentsInChildren<Scr_Btn_PickItem>();
                    foreach (Scr_Btn_PickItem item in itemPick)
                    {
                        if (item.itempick_obj == other.gameObject)
                        {
                            other.transform.GetComponent<Item_Gun>().wait_pick = false;
                            Destroy(item.gameObject);
                            break;
                        }
                    }
                
            }
        }
        

    }


    public void User_bome()
    {
        

    }

    /// <summary>
    /// getSwod runs for every copy so all clients show the right gun; the HP bar and position clamp
    /// apply only to the owner.
    /// </summary>
    void Update()
    {
        getSwod();
        if (!photonView.isMine)
            return;
        //HP
        Sui_player.In.img_hp.fillAmount = (float)player_hp / 200;

        // Keeps the owner inside x and z of -250..250 and y of -5..200; an x of 260 becomes 250.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, -250, 250), Mathf.Clamp(transform.position.y, -5,200), Mathf.Clamp(transform.position.z, -250, 250));
    }

    /// <summary>
    /// On a change it hides every hand child, then shows the one whose name equals the new gun.
    /// </summary>
    void getSwod()
    {
        player_gun_Photon = photonView.owner.CustomProperties["gun"].ToString();
        if (player_gun != player_gun_Photon)
        {
            for (int i = 0; i < player_hand.transform.GetChildCount(); i++)
            {
                player_hand.transform.GetChild(i).gameObject.active = false;
            }
            player_gun = player_gun_Photon;
            player_hand.transform.Find(player_gun).gameObject.active = true;
            
        }

    }

    /// <summary>
    /// Each pass removes 10 HP per collider tagged "Zombie" within 2 units, so three zombies cost
    /// 30, then waits a second, starts a fresh pass and only then runs the death check.
    /// </summary>
    IEnumerator Zombie_ATK()
    {
                Collider[] targetsInRadius = Physics.OverlapSphere(transform.position, 2);
                for (int i = 0; i < targetsInRadius.Length; i++)
                {
                    if (targetsInRadius[i].transform.tag == "Zombie")
                    {
                         player_hp -= 10;
                         Sui_player.In.img_hp.fillAmount = (float)player_hp / 200;
                    }
                }


        yield return new WaitForSeconds(1);
        StartCoroutine("Zombie_ATK");

         
            if (player_hp <= 0 && !player_die)
            {
                Sui_player.In.img_hp.fillAmount = 0;
                player_die = true;
                transform.GetComponentInChildren<Animator>().SetBool("Death_b", true);
                transform.GetComponent<FP_Controller>().enabled = false;
                transform.GetComponent<FP_Input>().enabled = false;
                transform.GetComponent<FP_FastTurn>().enabled = false;
                transform.GetComponent<FP_FootSteps>().enabled = false;
                transform.GetComponent<FP_CameraLook>().enabled = false;

                Scr_Connect.In.OnCam_Worl();
                // Zombie deaths send no Add_Kill, as no player is credited.
                photonView.RPC("Death_Kill", PhotonTargets.AllBuffered);


            //Delete
            Invoke("getDestory", 3);
            }
        
        


    }



}
