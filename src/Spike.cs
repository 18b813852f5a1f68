/*
 * Slides along its local down axis at moveSpeed while its local position lies more than
 * moveThreshold from its parent's origin. On trigger contact with a player that still has
 * hitpoints, it deals one hit and spawns a particle effect, and the spike itself stays.
 */
using UnityEngine;

public class Spike : MonoBehaviour
{
	public GameObject objectParticleDetonate;
	public float moveSpeed = 0.5f;
	public float moveThreshold = 3f;

	void Update ()
	{
		if (transform.localPosition.magnitude > moveThreshold)
		{
			transform.Translate(Vector3.down * Time.deltaTime * moveSpeed);
		}
	}

	void OnTriggerEnter2D (Collider2D col)
	{
		if (col.gameObject.tag == "player")
		{
			var vehicle = col.gameObject.GetComponent<PlayerVehicle>();
			if (vehicle != null && vehicle.hitpointsCurrent > 0)
			{
				vehicle.TakeDamage();

				var particle = Instantiate(objectParticleDetonate);
				particle.transform.position = transform.position;
			}
		}
	}

}
