/*
 * Rotates its object about z at spinRate degrees per second.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	public float spinRate = 120f;

	void Update ()
	{
		transform.Rotate(Vector3.forward * spinRate * Time.deltaTime);
	}
	
}
