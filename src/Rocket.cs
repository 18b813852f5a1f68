/*
 * Flies along its local up axis at moveSpeed. Any collision with something not tagged "player"
 * detonates it, and a player without an active shield takes damage and detonates it. Against an
 * active shield, the alignment between the rocket's and the vehicle's rotations decides whether it
 * hits or turns 180° and flies back. Detonate spawns the particle effect at the rocket's position
 * and destroys the rocket.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Rocket : MonoBehaviour
{
	public float moveSpeed;
	public GameObject objectParticleDetonate;
	public AudioSource audioSourceEffect;
	public AudioClip clipDeflect;

	void OnCollisionEnter2D (Collision2D col)
	{
		if (col.gameObject.tag is "player")
		{
			var vehicle = col.gameObject.GetComponent<PlayerVehicle>();
			if (vehicle != null)
			{
				// For rotations about z only, |dot| is |cos(Δθ/2)|, so 0.5 marks a 120° heading
				// difference: identical headings give 1 and opposite headings give 0.
				float alignment = Mathf.Abs(Quaternion.Dot(transform.rotation, vehicle.transform.rotation));
				// Alignment below 0.5 passes an active shield and hits.
				if (vehicle.shieldDurationCurrent < 0 || (vehicle.shieldDurationCurrent > 0 && alignment < 0.5f))
				{
					vehicle.TakeDamage();
					Detonate();
				}
				else if (vehicle.shieldDurationCurrent > 0 && alignment > 0.5f)
				{
					transform.Rotate(Vector3.forward * 180);
					audioSourceEffect.PlayOneShot(clipDeflect);
				}
			}
		}
		else
		{
			Detonate();
		}
		
	}

	public void Detonate ()
	{
		var particle = Instantiate(objectParticleDetonate);
		particle.transform.position = transform.position;
		Destroy(gameObject);
	}

	void Update ()
	{
		transform.Translate(Vector3.up * moveSpeed * Time.deltaTime);
	}
}
