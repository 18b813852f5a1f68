// A plain stand-in for the Unity engine: values, time, input and the application. It is not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0f) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 up => new Vector3(0, 1);
		public static Vector3 down => new Vector3(0, -1);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static float Dot (Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1f) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Math.Clamp(t, 0f, 1f);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs(f);
		public static int CeilToInt (float f) => (int)Math.Ceiling(f);
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		/// <summary>
		/// A whole number from min up to, but not including, max.
		/// </summary>
		public static int Range (int min, int max) => random.Next(min, max);
	}

	public static class Time
	{
		/// <summary>
		/// Plain fields that Engine.Frame sets each frame, unlike Unity's read-only deltaTime and
		/// unscaledDeltaTime.
		/// </summary>
		public static float deltaTime;
		public static float unscaledDeltaTime;
		public static float timeScale = 1f;
	}

	/// <summary>
	/// Values run 0 upward in this order, unlike Unity's key codes; only these keys exist.
	/// </summary>
	public enum KeyCode
	{
		W, A, S, D, Space, UpArrow, DownArrow, LeftArrow, RightArrow, RightControl, RightCommand, Escape
	}

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>();

		internal static void Hold (KeyCode[] keys)
		{
			heldBefore = held;
			held = new HashSet<KeyCode>(keys);
		}

		public static bool GetKey (KeyCode key) => held.Contains(key);
		public static bool GetKeyDown (KeyCode key) => held.Contains(key) && !heldBefore.Contains(key);
	}

	public static class Application
	{
		public static event Action quitting;

		/// <summary>
		/// Only raises quitting and returns, unlike Unity, where the player shuts down.
		/// </summary>
		public static void Quit ()
		{
			quitting?.Invoke();
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class HideInInspector : Attribute
	{
	}
}
