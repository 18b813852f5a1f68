/*
 * Moves a per-player cursor over a graph of GearPath nodes, with WASD for player 0 or the arrow
 * keys for player 1, and, while the action key is held, runs the PlayerVehicle command that the
 * current node's intFunction selects. Moving toward a missing neighbour, or pressing action on a
 * node with no command, jolts the cursor by a random offset instead. Each frame the cursor eases
 * toward its node's position, so both moves and jolts animate rather than snap. Holding Escape for
 * more than two seconds loads the title scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class GearMain: MonoBehaviour
{
	public int intPlayerNumber;
	public PlayerVehicle playerVehicle;

	public GearPath pathCurrent;
	float floatEscapeHeld;

	void Update ()
	{

		if ((Input.GetKeyDown(KeyCode.W) && intPlayerNumber is 0) || (Input.GetKeyDown(KeyCode.UpArrow) && intPlayerNumber is 1))
		{
			if (pathCurrent.pathU != null)
			{
				pathCurrent = pathCurrent.pathU;
				GearMoveAct();
			}
			else
			{
				GearMoveError();
			}
		}
		if ((Input.GetKeyDown(KeyCode.S) && intPlayerNumber is 0) || (Input.GetKeyDown(KeyCode.DownArrow) && intPlayerNumber is 1))
		{
			if (pathCurrent.pathD != null)
			{
				pathCurrent = pathCurrent.pathD;
				GearMoveAct();
			}
			else
			{
				GearMoveError();
			}
		}
		if ((Input.GetKeyDown(KeyCode.A) && intPlayerNumber is 0) || (Input.GetKeyDown(KeyCode.LeftArrow)  && intPlayerNumber is 1))
		{
			if (pathCurrent.pathL != null)
			{
				pathCurrent = pathCurrent.pathL;
				GearMoveAct();
			}
			else
			{
				GearMoveError();
			}
		}
		if ((Input.GetKeyDown(KeyCode.D) && intPlayerNumber is 0) || (Input.GetKeyDown(KeyCode.RightArrow)  && intPlayerNumber is 1))
		{
			if (pathCurrent.pathR != null)
			{
				pathCurrent = pathCurrent.pathR;
				GearMoveAct();
			}
			else
			{
				GearMoveError();
			}
		}
		// GetKey, not GetKeyDown, repeats turn and move commands on every frame the key is held;
		// PlayerVehicle clears its move state each LateUpdate, so releasing the key stops driving.
		if ((Input.GetKey(KeyCode.Space) && intPlayerNumber is 0) || ((Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.RightCommand)) && intPlayerNumber is 1))
		{
			switch (pathCurrent.intFunction)
			{
				default:
					// A node with no action (-1) only shakes on the frame the action key goes down,
					// not every held frame.
					if ((Input.GetKeyDown(KeyCode.Space) && intPlayerNumber is 0) || ((Input.GetKeyDown(KeyCode.RightControl) || Input.GetKeyDown(KeyCode.RightCommand)) && intPlayerNumber is 1))
					{
						GearMoveError();
					}
					break;

				case 0:
					playerVehicle.TurnLeft();
					break;

				case 1:
					playerVehicle.TurnRight();
					break;

				case 2:
					playerVehicle.MoveSlow();
					break;

				case 3:
					playerVehicle.MoveFast();
					break;

				case 4:
					playerVehicle.RevSlow();
					break;

				case 5:
					playerVehicle.RevFast();
					break;

				case 6:
					playerVehicle.ShootRocket();
					break;

				case 7:
					playerVehicle.EnableShield();
					break;
			}
		}

		// The hold time grows only while Escape stays down, and any frame without it resets the
		// count to zero.
		if (Input.GetKey(KeyCode.Escape))
		{
			floatEscapeHeld += Time.deltaTime;
			if (floatEscapeHeld > 2f)
			{
				SceneManager.LoadScene("title");
			}
		}
		else
		{
			floatEscapeHeld = 0f;
		}

		// With a factor of deltaTime*16, each frame at 60 fps covers about 27% of the remaining
		// distance.
		transform.position = Vector3.Lerp(transform.position, pathCurrent.transform.position, Time.deltaTime * 16.0f);
	}

	void GearMoveAct ()
	{
	}
	void GearMoveError ()
	{
		// Random.Range with int arguments returns -20 to 19, because the upper bound is excluded.
		transform.position += new Vector3(Random.Range(-20, 20), Random.Range(-20, 20));
	}
}
