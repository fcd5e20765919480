using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's bag for what takes no weapon slot, such as ammo.
/// </summary>
public class Scr_BagItem : MonoBehaviour
{
	public class BagItem
	{
		public string item_name;
		public int item_type, item_num;
	}
	public List<BagItem> items = new List<BagItem>();

	public void AddItem(string item_name, int item_type, int item_num)
	{
		BagItem item = items.Find(i => i.item_name == item_name);
		if (item != null)
		{
			item.item_num += item_num;
		}
		else
		{
			items.Add(new BagItem { item_name = item_name, item_type = item_type, item_num = item_num });
		}
	}
}
