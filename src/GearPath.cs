/*
 * Links a node to up to four neighbours; Start adds each missing reverse link, so one side set in
 * the editor makes the pair two-way, and an existing reverse link is never overwritten.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearPath: MonoBehaviour
{
	public GearPath pathU;
	public GearPath pathD;
	public GearPath pathL;
	public GearPath pathR;

	public Image imageFunctionIcon;

	/// <summary>
	/// -1 means no command; GearMain treats any value outside 0..7 this way.
	/// </summary>
	public int intFunction = -1;

	void Start ()
	{
		if (pathU != null && pathU.pathD == null)
			pathU.pathD = this;

		if (pathD != null && pathD.pathU == null)
			pathD.pathU = this;

		if (pathL != null && pathL.pathR == null)
			pathL.pathR = this;

		if (pathR != null && pathR.pathL == null)
			pathR.pathL = this;

	}
}
