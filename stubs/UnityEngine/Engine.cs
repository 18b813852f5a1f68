// A plain stand-in for the Unity engine: the scene's objects and one frame of play. It is not Unity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static System.Math;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// Plays the scene, as the engine's loop does, one frame at a time.
	/// </summary>
	public static class Engine
	{
		internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static List<GameObject> objects = new List<GameObject>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static List<(MonoBehaviour owner, IEnumerator body, int frame, float time)> routines = new List<(MonoBehaviour, IEnumerator, int, float)>();
		static int frameCount;
		static float time;

		/// <summary>
		/// True while a scene asked for with SceneManager.LoadScene waits for the next frame.
		/// </summary>
		public static bool Loading => SceneManager.pending != null;

		/// <summary>
		/// One frame of the given seconds with the keys held in it: a waiting scene loads, then come
		/// Awake and Start for new scripts, contacts, Update, coroutines and LateUpdate.
		/// </summary>
		public static void Frame (float seconds, params KeyCode[] keys)
		{
			if (Loading)
			{
				objects.Clear();
				started.Clear();
				touching.Clear();
				routines.Clear();
				SceneManager.Load();
			}
			frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			time += Time.deltaTime;
			Input.Hold(keys);

			var fresh = Live<MonoBehaviour>().Where(started.Add).ToList();
			fresh.ForEach(script => Call(script, "Awake"));
			fresh.ForEach(script => Call(script, "Start"));
			Touch();
			Live<MonoBehaviour>().ForEach(script => Call(script, "Update"));
			routines.RemoveAll(routine => !routine.owner.gameObject.activeInHierarchy);
			foreach (var routine in routines.Where(routine => frameCount >= routine.frame && time >= routine.time).ToList())
			{
				routines.Remove(routine);
				Resume(routine.owner, routine.body);
			}
			Live<MonoBehaviour>().ForEach(script => Call(script, "LateUpdate"));
		}

		static List<T> Live<T> () => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

		/// <summary>
		/// Circles that began to overlap this frame are reported to the scripts on both sides.
		/// </summary>
		static void Touch ()
		{
			var colliders = Live<Collider2D>();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var (a, b) = (colliders[i], colliders[j]);
					if ((a.transform.position - b.transform.position).magnitude < a.radius + b.radius && now.Add((a, b)) && !touching.Contains((a, b)))
					{
						Contact(a, b);
						Contact(b, a);
					}
				}
			}
			touching = now;
		}

		static void Contact (Collider2D self, Collider2D other)
		{
			bool trigger = self.isTrigger || other.isTrigger;
			object with = trigger ? other : new Collision2D { gameObject = other.gameObject };
			foreach (var script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
			{
				Call(script, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", with);
			}
		}

		static void Call (MonoBehaviour script, string method, params object[] args)
		{
			if (script.gameObject.activeInHierarchy)
			{
				script.GetType().GetMethod(method, Flags)?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		/// <summary>
		/// Runs a coroutine to its next yield: null waits for the next frame, WaitForSeconds for that
		/// much scaled time.
		/// </summary>
		internal static void Resume (MonoBehaviour owner, IEnumerator body)
		{
			if (body.MoveNext())
			{
				routines.Add((owner, body, frameCount + 1, time + (body.Current is WaitForSeconds wait ? wait.seconds : 0f)));
			}
		}
	}

	public class Object
	{
		public string name;

		/// <summary>
		/// Copies the object with its children and components; references inside the copy point at
		/// the copy's own parts, and the copy is a root object.
		/// </summary>
		public static GameObject Instantiate (GameObject original)
		{
			var map = new Dictionary<Object, Object>();
			var copy = Copy(original, map);
			foreach (var part in map.Values)
			{
				for (var type = part.GetType(); type != null; type = type.BaseType)
				{
					foreach (var field in type.GetFields(Engine.Flags | BindingFlags.DeclaredOnly))
					{
						if (field.GetValue(part) is Object value && map.TryGetValue(value, out var mapped))
						{
							field.SetValue(part, mapped);
						}
					}
				}
			}
			copy.transform.parentTransform = null;
			return copy;
		}

		static GameObject Copy (GameObject original, Dictionary<Object, Object> map)
		{
			var copy = (GameObject)original.MemberwiseClone();
			map[original] = copy;
			copy.components = original.components.Select(component => (Component)(map[component] = (Component)component.MemberwiseClone())).ToList();
			Engine.objects.Add(copy);
			copy.transform.children = original.transform.children.Select(child => Copy(child.gameObject, map).transform).ToList();
			return copy;
		}

		public static void Destroy (GameObject obj)
		{
			obj.destroyed = true;
			Engine.objects.RemoveAll(obj.Tree().Contains);
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		bool active = true;

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			active = value;
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		internal IEnumerable<GameObject> Tree () => transform.children.SelectMany(child => child.gameObject.Tree()).Prepend(this);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T[] GetComponentsInChildren<T> ()
		{
			return gameObject.Tree().SelectMany(o => o.components.OfType<T>()).ToArray();
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine (string methodName)
		{
			Engine.Resume(this, (IEnumerator)GetType().GetMethod(methodName, Engine.Flags).Invoke(this, null));
		}
	}

	/// <summary>
	/// 2D only: the object turns about z alone, and a child turns and moves with its parent.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		float localAngle;

		public Transform parent
		{
			get => parentTransform;
			set
			{
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		float angle => localAngle + (parent?.angle ?? 0f);

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.angle);
			set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.angle);
		}

		public Quaternion rotation
		{
			get => new Quaternion { z = (float)Sin(angle * PI / 360), w = (float)Cos(angle * PI / 360) };
			set => localAngle = (float)(Atan2(value.z, value.w) * 360 / PI) - (parent?.angle ?? 0f);
		}

		public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
		public Vector3 up => Turn(Vector3.up, angle);

		public void Rotate (Vector3 eulers)
		{
			localAngle += eulers.z;
		}

		public void Translate (Vector3 translation)
		{
			position += Turn(translation, angle);
		}

		static Vector3 Turn (Vector3 v, float degrees)
		{
			double radians = degrees * PI / 180, cos = Cos(radians), sin = Sin(radians);
			return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
		}
	}
}
