using UnityEngine;

/// <summary>
/// The game's weapons; each BoxObj is named after its weapon.
/// </summary>
public class Load_GameData : MonoBehaviour
{
	public static Load_GameData In;
	public GameObject[] BoxObj;

	void Awake()
	{
		In = this;
	}

	public int GetCodeFormName(string name)
	{
		for (int i = 0; i < BoxObj.Length; i++)
		{
			if (BoxObj[i].name == name)
				return i;
		}
		return -1;
	}
}
