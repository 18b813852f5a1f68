/*
 * Drives one vehicle from per-frame commands. The turn methods rotate at once, while the four move
 * methods set a move level that LateUpdate turns into acceleration and then clears. Update counts
 * down the rocket and shield cooldowns and the shield duration, and refreshes the health gauge.
 * Each command is ignored once hitpointsCurrent is zero or below, and TakeDamage flashes the gauge
 * and darkens the sprites on the final hit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class PlayerVehicle: MonoBehaviour
{
	// hitpoints and deflection
	public int hitpointsMaximum = 5;
	[HideInInspector] public int hitpointsCurrent;
	public Image imageHitpointGauge;
	Color colorImageHitpointGaugeInitial;

	// movement
	public float turnRate = 60f;
	public float accelerationRate = 6f;
	public float decelerationRate = 10f;
	public float maxSpeed = 2.5f;

	// main weapon
	public GameObject objectRocketPrefab;
	public float rocketCooldown = 2f;
	/// <summary>
	/// This starts at 0 and goes negative after the first Update, so the first shot needs no wait;
	/// ShootRocket fires only while it is below zero.
	/// </summary>
	float rocketCooldownCurrent;

	// defensive measure
	public GameObject objectShield;
	public float shieldCooldown = 5f;
	float shieldCooldownCurrent;
	public float shieldDuration = 1f;
	/// <summary>
	/// This stays positive while the shield is up, and Rocket reads it to decide whether to
	/// deflect.
	/// </summary>
	[HideInInspector] public float shieldDurationCurrent;

	// movement-related
	int currentMove;
	float currentSpeed;

	// sound-related
	public AudioSource audioSourceEngineLoop;
	public AudioSource audioSourceEffect;
	public AudioClip clipShoot;
	public AudioClip clipItem;


	public void TurnLeft ()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		transform.Rotate(Vector3.forward * turnRate * Time.deltaTime);
	}
	public void TurnRight ()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		transform.Rotate(Vector3.forward * turnRate * Time.deltaTime * -1f);
	}

	public void MoveSlow()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		currentMove = 1;
	}
	public void MoveFast()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		currentMove = 2;
	}
	public void RevSlow()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		currentMove = -1;
	}
	public void RevFast()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		currentMove = -2;
	}
	public void ShootRocket()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		// Resetting to rocketCooldown on firing allows one rocket per 2 s with the defaults; the
		// rocket spawns 0.7 units along local up, the same axis LateUpdate drives along.
		if (rocketCooldownCurrent < 0)
		{
			rocketCooldownCurrent = rocketCooldown;
			audioSourceEffect.PlayOneShot(clipShoot);

			var rocket = Instantiate(objectRocketPrefab);
			rocket.transform.position = transform.position + transform.up * 0.7f;
			rocket.transform.rotation = transform.rotation;
		}

	}
	public void EnableShield()
	{
		if (hitpointsCurrent <= 0)
		{
			return;
		}

		if (shieldCooldownCurrent < 0)
		{
			shieldCooldownCurrent = shieldCooldown;
			// Cooldown and duration start together, so with the defaults the shield is up for 1 s
			// and can be raised again 5 s after it was raised.
			shieldDurationCurrent = shieldDuration;
		}

	}

	public void TakeDamage()
	{
		hitpointsCurrent--;
		// Inverts the gauge colour, so white becomes black, and Update lerps it back toward the
		// initial colour.
		imageHitpointGauge.color = new Color(1 - imageHitpointGauge.color.r, 1 - imageHitpointGauge.color.g, 1 - imageHitpointGauge.color.b);

		// The test is ==, so only the hit that takes health to exactly zero darkens the sprites,
		// multiplying each channel by 0.2.
		if (hitpointsCurrent == 0)
		{
			foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>())
			{
				Color tempColor = sprite.color;
				tempColor.r *= 0.2f;
				tempColor.g *= 0.2f;
				tempColor.b *= 0.2f;
				sprite.color = tempColor;
			}
		}
	}

	void Awake ()
	{
		hitpointsCurrent = hitpointsMaximum;	
		// Stored here so that Update's fade has the unflashed colour as its target.
		colorImageHitpointGaugeInitial = imageHitpointGauge.color;
	}

	void Update ()
	{
		rocketCooldownCurrent -= Time.deltaTime;
		shieldCooldownCurrent -= Time.deltaTime;
		shieldDurationCurrent -= Time.deltaTime;

		if (imageHitpointGauge != null)
		{
			// The 1.0f forces float division: 3 of 5 hitpoints gives a fill of 0.6, where integer
			// division would give 0.
			imageHitpointGauge.fillAmount = 1.0f * hitpointsCurrent / hitpointsMaximum;
			imageHitpointGauge.color = Color.Lerp(imageHitpointGauge.color, colorImageHitpointGaugeInitial, Time.deltaTime * 8);
		}
	}

	void LateUpdate ()
	{
		switch (currentMove)
		{
			default:
				// Coasting moves speed toward zero by decelerationRate*deltaTime and snaps it to 0
				// once within one step, so it never overshoots; at rate 10 and 60 fps a step is
				// about 0.167, so a speed of 0.1 becomes 0.
				if (currentSpeed > (decelerationRate * Time.deltaTime))
				{
					currentSpeed -= (decelerationRate * Time.deltaTime);
				}
				else if (currentSpeed < (-decelerationRate * Time.deltaTime))
				{
					currentSpeed += (decelerationRate * Time.deltaTime);
				}
				else
				{
					currentSpeed = 0;
				}
				break;

			case 1:
				// This accelerates at half rate (3/s by default) up to maxSpeed/2 = 1.25; a faster
				// speed left from a fast move is clamped straight down to 1.25.
				if (currentSpeed < (maxSpeed / 2))
				{
					currentSpeed += Time.deltaTime * accelerationRate / 2;
				}
				else
				{
					currentSpeed = maxSpeed / 2;
				}
				break;

			case 2:
				// There is no clamp here, so the last step can end slightly above maxSpeed: 2.45
				// plus one step of 0.1 gives 2.55.
				if (currentSpeed < maxSpeed)
				{
					currentSpeed += Time.deltaTime * accelerationRate;
				}
				break;

			case -1:
				if (currentSpeed > (-maxSpeed / 2))
				{
					currentSpeed -= Time.deltaTime * accelerationRate / 2;
				}
				else
				{
					currentSpeed = -maxSpeed / 2;
				}
				break;
					
			case -2:
				if (currentSpeed > -maxSpeed)
				{
					currentSpeed -= Time.deltaTime * accelerationRate;
				}
				break;
		}

		// The engine loop follows whether any move was issued this frame, not currentSpeed, so it
		// stops while the vehicle is still coasting.
		if (currentMove is 0 && audioSourceEngineLoop.isPlaying)
		{
			audioSourceEngineLoop.Stop();
		}
		else if (currentMove is not 0 && !audioSourceEngineLoop.isPlaying)
		{
			audioSourceEngineLoop.Play();
		}


		// The shield object's visibility follows the sign of shieldDurationCurrent.
		if (objectShield.activeSelf && shieldDurationCurrent < 0)
		{
			objectShield.SetActive(false);
		}
		else if (!objectShield.activeSelf && shieldDurationCurrent > 0)
		{
			objectShield.SetActive(true);
		}

		transform.Translate(Vector3.up * currentSpeed * Time.deltaTime);
		// Clearing this after translating makes each move command last one frame, and GearMain
		// re-issues it while the key is held.
		currentMove = 0;
	}

}
