/*
 * Deactivates every level object, then activates one picked uniformly at random, leaving a single
 * level live per scene load.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class LevelRandomizer : MonoBehaviour
{
	public List<GameObject> groupLevel;

	void Start ()
	{
		foreach (GameObject level in groupLevel)
		{
			level.SetActive(false);
		}
		int i = Random.Range(0, groupLevel.Count);
		groupLevel[i].SetActive(true);
		
	}
	
}
