/*
 * Handles the title menu: it zeroes the static win tally on start, plays a click before loading a
 * named scene or quitting, toggles a target object's active state, and plays a sound with the
 * "shake" animation for EasterEgg.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class TitleScreen: MonoBehaviour
{
	public Animator easterEggShake;
	public AudioSource audioSourceEffect;
	public AudioClip clipButtonPress;
	public AudioClip clipEasterEgg;

	void Start()
	{
		// Zeroing here makes a return to the title start a fresh series, while MatchRestart
		// reloads the match without passing through here and so keeps the score.
		ResultMultiplayer.playerVictories1 = 0;
		ResultMultiplayer.playerVictories2 = 0;		
	}

	public void GoToScene ( string name )
	{
		audioSourceEffect.PlayOneShot(clipButtonPress);
		SceneManager.LoadScene(name);
	}

	public void ExitGame ()
	{
		audioSourceEffect.PlayOneShot(clipButtonPress);
		Application.Quit();
	}

	public void ToggleObjectActivity (GameObject target)
	{
		target.SetActive(!target.activeSelf);
	}

	public void EasterEgg()
	{
		audioSourceEffect.PlayOneShot(clipEasterEgg);
		easterEggShake.Play("shake");
	}

}
