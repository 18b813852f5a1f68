/*
 * Checks the vehicles every frame, and once any has no hitpoints left runs ShowResults, with
 * isGameEnd keeping it to a single run. ShowResults slows time, picks a draw or a winner, raises
 * the static win counters that survive scene reloads, restores normal time and fades in the result
 * window. MatchRestart reloads the current scene and keeps the tally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class ResultMultiplayer: MonoBehaviour
{
	public static int playerVictories1 = 0;
	public static int playerVictories2 = 0;

	public PlayerVehicle[] arrayVehicle;
	public bool isGameEnd;

	public Image imageResultWindow;
	public Text textResultHeader;
	public Text textResultScore;


	void Start ()
	{
		imageResultWindow.gameObject.SetActive(false);		
	}

	void Update ()
	{
		if (isGameEnd)
		{
			return;
		}

		foreach(PlayerVehicle vehicle in arrayVehicle)
		{
			if (vehicle.hitpointsCurrent <= 0)
			{
				StartCoroutine("ShowResults");
				isGameEnd = true;
				break;
			}
		}
	}
	
	IEnumerator ShowResults ()
	{
		Time.timeScale = 0.3f;
		// WaitForSeconds uses scaled time, so at timeScale 0.3 this wait lasts about 1 s of real
		// time, and a second knockout in that window is judged a draw.
		yield return new WaitForSeconds(0.3f);

		if (arrayVehicle[0].hitpointsCurrent <= 0 && arrayVehicle[1].hitpointsCurrent <= 0)
		{
			textResultHeader.text = "DRAW!";
		}
		else if (arrayVehicle[0].hitpointsCurrent <= 0)
		{
			textResultHeader.text = "PLAYER 2 WINS!";
			playerVictories2++;
		}
		else if (arrayVehicle[1].hitpointsCurrent <= 0)
		{
			textResultHeader.text = "PLAYER 1 WINS!";
			playerVictories1++;
		}
		textResultScore.text = playerVictories1.ToString() + " : " + playerVictories2.ToString();

		// At timeScale 0.3, 0.5 scaled seconds is about 1.67 s of real time.
		yield return new WaitForSeconds(0.5f);
		Time.timeScale = 1;

		imageResultWindow.gameObject.SetActive(true);
		// Alpha rises from 0 to 0.8 over 0.8 s of unscaled time; the assignment after the loop
		// pins it at exactly 0.8, since the loop can stop short.
		for (float t = 0; t < 0.8f; ) {
			imageResultWindow.color = new Color(0, 0, 0, t);
		    yield return null;       
		    t += Time.unscaledDeltaTime;     
		}
		imageResultWindow.color = new Color(0, 0, 0, 0.8f);
	}

	public void MatchRestart()
	{
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}
	public void MatchEnd()
	{
		SceneManager.LoadScene("title");
	}
}
