/*
 * Moves the projectile forward at speed_bullet units per second each frame and destroys it on
 * entering any trigger.
 */
using UnityEngine;

public class Scr_AMM1 : MonoBehaviour {

	public float speed_bullet;
	Rigidbody rb;
	public Vector3 target_position;
	
	void Awake()
	{

	}
	
	void OnTriggerEnter(Collider collision)
	{
		Destroy(gameObject);
	}
	
	void Update ()
	{           
		transform.Translate(Vector3.forward * Time.deltaTime * speed_bullet); 

	}
	
}
