/*
 * Counts down from timer seconds, showing the remaining time rounded up, and once it reaches zero
 * clamps it there and activates objectEndTime. Once the time drops below timerWarning, the text
 * starts flashing white and black every 0.08 s; isAlerted makes that start only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class LevelTimer : MonoBehaviour
{
	public float timer = 60f;
	public float timerWarning = 15f;

	public GameObject objectEndTime;
	public Text textTimer;

	bool isAlerted;

	void Start ()
	{
		objectEndTime.SetActive(false);
	}

	void Update ()
	{
		if (timer <= 0f)
		{
			if (!objectEndTime.activeSelf)
			{
				objectEndTime.SetActive(true);
			}

			timer = 0f;
			return;
		}

		timer -= Time.deltaTime;
		// CeilToInt shows 14.2 s remaining as "15".
		textTimer.text = Mathf.CeilToInt(timer).ToString();

		if (!isAlerted && timer < timerWarning)
		{
			isAlerted = true;
			StartCoroutine("Alert");
		}
	}

	IEnumerator Alert ()
	{
		yield return null;
		while (true)
		{
			textTimer.color = Color.white;
			yield return new WaitForSeconds(0.08f);
			textTimer.color = Color.black;
			yield return new WaitForSeconds(0.08f);
		}
	}
}
