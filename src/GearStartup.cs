/*
 * At start, gives the eight gear commands 0..7 to distinct, randomly chosen nodes and sets each
 * node's icon to the matching sprite. Removing each picked node from the list keeps two commands
 * off one node, so the list needs at least eight nodes and spriteGearFunction at least eight
 * sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GearStartup : MonoBehaviour
{
	public Sprite[] spriteGearFunction;
	public List<GearPath> listPathWithRandomizedFunctions;
	void Start ()
	{
		for (int i = 0; i < 8; i++)
		{
			int pick = Random.Range(0, listPathWithRandomizedFunctions.Count);
			listPathWithRandomizedFunctions[pick].intFunction = i;
			if (listPathWithRandomizedFunctions[pick].imageFunctionIcon != null)
			listPathWithRandomizedFunctions[pick].imageFunctionIcon.sprite = spriteGearFunction[i];
			listPathWithRandomizedFunctions.RemoveAt(pick);
		}
	}

}
