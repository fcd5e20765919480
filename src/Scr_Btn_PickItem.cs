/*
 * A pick-up button for one floor item. Start builds a 3D icon from the item's mesh and removes the
 * button after 10 seconds. A press routes by tag: ammo goes into the player's Scr_BagItem, and
 * guns take a slot in the player's BoxName array. click_pick lets only one press succeed.
 */
using UnityEngine;
using UnityEngine.UI;
public class Scr_Btn_PickItem : MonoBehaviour
{
	public GameObject itempick_obj, player_obj;
	public int itempick_code ;
	public string itempick_name;

	void Start()
	{
		GameObject iconGun = Instantiate(Resources.Load("Swod/UI_Gun_Floor")) as GameObject;
		iconGun.transform.GetComponent<MeshFilter>().sharedMesh = itempick_obj.transform.GetComponent<MeshFilter>().sharedMesh;
		iconGun.transform.SetParent(transform, false);
		Invoke("DelayDelect", 10);
		// Ammo meshes need a -90 degree X rotation and a scale of 40 to show in the icon.
		if (itempick_obj.tag=="ItemAmm")
		{
			iconGun.transform.localRotation = Quaternion.Euler(new Vector3(-90, 0, 0));
			iconGun.transform.localScale = new Vector3(40, 40, 40);
		}
	}
	void Update()
	{

	}

	void DelayDelect()
	{
		if (itempick_obj != null)
		{
			// Releases the item's wait_pick flag, whether the button closes by timeout or after a
			// pick.
			itempick_obj.transform.GetComponent<Item_Gun>().wait_pick = false;
		}

		Destroy(this.gameObject);
	}

	public void btn_PickItemtoPlayer()
	{
		if (itempick_obj.tag == "ItemGun")
		{
			item_gun();
		}
		else if (itempick_obj.tag == "ItemAmm")
		{
			item_amm();
		}
		else
		{

		}
		
	}

	public void item_amm()
	{
		if (player_obj != null && itempick_obj != null && !click_pick)
		{
			Item_Gun ig = itempick_obj.transform.GetComponent<Item_Gun>();
			ig.wait_pick = true;
			player_obj.transform.GetComponent<Scr_BagItem>().AddItem(ig.item_name, ig.item_type, ig.item_num);
			Debug.Log("Bag Add Item:" + itempick_name);
			ig.GetDestroyRpc();
			click_pick = true;
			DelayDelect();
		}
	}
	bool click_pick;
	public void item_gun()
	{
		if (itempick_obj != null && !click_pick && player_obj != null)
		{
			string[] box = player_obj.transform.GetComponent<Scr_Player>().BoxName;

			// A gun already in BoxName is not added again, but the floor copy is still removed.
			for (int i = 0; i < box.Length; i++)
			{
				if (box[i] == itempick_name)
				{
					click_pick = true;
					itempick_obj.transform.GetComponent<Item_Gun>().GetDestroyRpc();
					DelayDelect();
					return;
				}
			}

			bool Check_Empty = true;
			// box is the player's own array, so writing a name into the first empty slot updates
			// the player directly.
			for (int i = 0; i < box.Length; i++)
			{
				if (box[i] == string.Empty)
				{
					box[i] = itempick_name;
					click_pick = true;
					itempick_obj.transform.GetComponent<Item_Gun>().GetDestroyRpc();
					DelayDelect();
					Debug.Log("Bag Add Item:" + itempick_name);
					Check_Empty = false;
					break;
				}
			}

			// With no free slot, click_pick stays false, so the button can be pressed again until
			// the timeout.
			if (Check_Empty)
			{
				Debug.Log("Bag Max!!");
			}
		}
	}
}
