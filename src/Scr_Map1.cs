/*
 * Holds a public map1 reference; Start and Update are empty.
 */
using UnityEngine;

public class Scr_Map1 : MonoBehaviour
{
	public GameObject map1;

	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
