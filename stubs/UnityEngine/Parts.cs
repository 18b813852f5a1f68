// A plain stand-in for the Unity engine: components with no screen, sound device or physics
// beyond circle contacts. Sound, animation and particles write a line each. It is not Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A circle of radius around its object; contacts are reported, nothing is pushed apart.
	/// </summary>
	public class Collider2D : Component
	{
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public class Sprite : Object
	{
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play ()
		{
			isPlaying = true;
			Console.WriteLine("sound: " + clip?.name);
		}

		public void Stop ()
		{
			isPlaying = false;
			Console.WriteLine("sound stops: " + clip?.name);
		}

		public void PlayOneShot (AudioClip clip)
		{
			Console.WriteLine("sound: " + clip?.name);
		}
	}

	public class Animator : Component
	{
		public void Play (string stateName)
		{
			Console.WriteLine("animation: " + stateName);
		}
	}

	/// <summary>
	/// Plays once when its object wakes, as an effect set to play on awake.
	/// </summary>
	public class ParticleSystem : MonoBehaviour
	{
		void Awake ()
		{
			Console.WriteLine($"particles: {gameObject.name} at ({transform.position.x:F1}, {transform.position.y:F1})");
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
		public float fillAmount = 1f;
	}

	public class Text : Component
	{
		public string text = "";
		public Color color = Color.black;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static Scene active;
		internal static string pending;

		public static void Register (string name, Action build)
		{
			builders[name] = build;
		}

		/// <summary>
		/// The scene loads at the start of the next frame; its builder must be registered.
		/// </summary>
		public static void LoadScene (string name)
		{
			if (!builders.ContainsKey(name))
			{
				throw new ArgumentException("no scene named " + name);
			}
			pending = name;
		}

		public static Scene GetActiveScene () => active;

		internal static void Load ()
		{
			active.name = pending;
			pending = null;
			builders[active.name]();
		}
	}
}
