// Stand-in for the Unity engine. There is no screen, sound or sensor: objects, components,
// frames, messages, coroutines, PlayerPrefs and Resources work as the scripts expect, images and
// sounds keep their state for a reader, and Engine lets the host play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public class Object
	{
		public string name;
		internal bool destroyed;

		// A destroyed object equals null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeSelf)
				{
					found.AddRange(go.GetComponents<T>());
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Only a GameObject is accepted in this stub, and a component throws an
		/// InvalidCastException, while Unity's DestroyImmediate takes any Object.
		/// </summary>
		public static void DestroyImmediate(Object obj)
		{
			GameObject go = (GameObject)obj;
			Engine.objects.Remove(go);
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken)
				{
					Engine.Call(c, "OnDestroy", null);
				}
				c.destroyed = true;
			}
			go.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			// There is one scene, so nothing is unloaded.
		}
	}

	public class GameObject : Object
	{
		public List<Component> components = new List<Component>();
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		/// <summary>
		/// A name with a slash is matched whole in this stub, while Unity's Find reads it as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.active && go.name == name)
				{
					return go;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			// The name is the component's own copy in this stub, so renaming a component leaves
			// its object's name alone; in Unity a component's name is its GameObject's, and
			// setting it renames the object.
			c.name = name;
			components.Add(c);
			if (active)
			{
				Awaken();
			}
			return c;
		}

		public T GetComponent<T>()
		{
			T[] found = GetComponents<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// No OnEnable or OnDisable is called in this stub, while Unity calls them on activating
		/// and deactivating.
		/// </summary>
		public void SetActive(bool value)
		{
			active = value;
			if (value)
			{
				Awaken();
			}
		}

		// Awake runs once, when the component is added to an active object or the object is first
		// activated.
		private void Awaken()
		{
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			{
				if (!b.awoken && !destroyed)
				{
					b.awoken = true;
					Engine.Call(b, "Awake", null);
				}
			}
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>())
			{
				received |= Engine.Runs(b) && Engine.Call(b, methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		// Runs to the first yield at once; the engine resumes it each frame.
		public void StartCoroutine(IEnumerator routine)
		{
			// What the routine yields is never read in this stub, so it resumes every frame; Unity
			// waits for a yielded instruction such as WaitForSeconds.
			if (routine.MoveNext())
			{
				Engine.coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
			}
		}
	}

	public class ScriptableObject : Object
	{
	}

	// The host's side of the engine: the scene's objects and the frames.
	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject>();
		// What answers on the next frame, such as an ad network.
		public static List<Action> nextFrame = new List<Action>();
		internal static List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			List<Action> answers = new List<Action>(nextFrame);
			nextFrame.Clear();
			foreach (Action answer in answers)
			{
				answer();
			}
			List<KeyValuePair<MonoBehaviour, IEnumerator>> waiting = new List<KeyValuePair<MonoBehaviour, IEnumerator>>(coroutines);
			Phase("Start", false);
			Phase("Update", true);
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> c in waiting)
			{
				if (!Runs(c.Key) || !c.Value.MoveNext())
				{
					coroutines.Remove(c);
				}
			}
			Phase("OnGUI", true);
		}

		// Destroys every object and clears the engine's state, for an empty scene.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				Object.DestroyImmediate(go);
			}
			nextFrame.Clear();
			coroutines.Clear();
			Resources.loaded.Clear();
			Time.realtimeSinceStartup = 0f;
			Input.acceleration = new Vector3(0f, 0f, 0f);
			Advertisements.UnityAdsHelper.gameId = null;
			Advertisements.UnityAdsHelper.playing = null;
		}

		internal static bool Runs(MonoBehaviour b)
		{
			return b.enabled && b.gameObject.activeSelf && !b.destroyed;
		}

		// Calls the method on each behaviour that runs, started or not yet; Start marks them started.
		private static void Phase(string method, bool started)
		{
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (b.started == started && Runs(b))
				{
					b.started = true;
					Call(b, method, null);
				}
			}
		}

		// Calls a method of any access by name, with the value where it takes one.
		internal static bool Call(object target, string method, object value)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null)
			{
				return false;
			}
			object[] args = null;
			if (m.GetParameters().Length > 0)
			{
				Type type = m.GetParameters()[0].ParameterType;
				args = new object[] { type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type, CultureInfo.InvariantCulture) };
			}
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
			return true;
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float realtimeSinceStartup;
	}

	public static class Input
	{
		// Set by the host, as the phone's accelerometer would.
		public static Vector3 acceleration;

		public static bool GetKey(KeyCode key)
		{
			// There is no keyboard.
			return false;
		}
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		// The maximum is left out.
		public static int Range(int min, int max)
		{
			return random.Next(min, max);
		}

		/// <summary>
		/// The maximum is never returned in this stub, while Unity's float Range can return it.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public static class Mathf
	{
		public static float Abs(float f)
		{
			return Math.Abs(f);
		}
	}

	public static class Screen
	{
		// Set by the host.
		public static int width;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("Error: " + message);
		}
	}

	// Reads Resources/<path>.asset beside the program: m_Script names the type, the other lines
	// fill its fields.
	public static class Resources
	{
		internal static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".asset");
			if (!loaded.ContainsKey(path) && File.Exists(file))
			{
				Object asset = null;
				foreach (string line in File.ReadAllLines(file))
				{
					string[] pair = line.Split(new char[] { ':' }, 2);
					FieldInfo field = asset == null ? null : asset.GetType().GetField(pair[0]);
					if (pair[0] == "m_Script")
					{
						asset = (Object)Activator.CreateInstance(FindType(pair[1].Trim()));
					}
					else if (field != null)
					{
						field.SetValue(asset, Convert.ChangeType(pair[1].Trim(), field.FieldType, CultureInfo.InvariantCulture));
					}
				}
				loaded[path] = asset;
			}
			return loaded.ContainsKey(path) ? loaded[path] : null;
		}

		private static Type FindType(string name)
		{
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (type.Name == name)
					{
						return type;
					}
				}
			}
			return null;
		}
	}

	// Keeps its values in a file beside the program, as a phone keeps them between launches.
	public static class PlayerPrefs
	{
		private static string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		private static Dictionary<string, string> values;

		private static Dictionary<string, string> Values()
		{
			if (values == null)
			{
				values = new Dictionary<string, string>();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file))
					{
						string[] pair = line.Split('\t');
						values[pair[0]] = pair[1];
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Each set rewrites the whole file at once in this stub; Unity keeps changes in memory
		/// until Save or quit.
		/// </summary>
		private static void Set(string key, string value)
		{
			Values()[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values)
			{
				lines.Add(pair.Key + "\t" + pair.Value);
			}
			File.WriteAllLines(file, lines);
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Values().ContainsKey(key) ? int.Parse(values[key]) : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue)
		{
			return Values().ContainsKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value.ToString());
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value.ToString(CultureInfo.InvariantCulture));
		}

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
			File.Delete(file);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public static Color operator *(Color c, float f)
		{
			c.r *= f;
			c.g *= f;
			c.b *= f;
			c.a *= f;
			return c;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a);
		}
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public class Texture : Object
	{
	}

	public class WebCamTexture : Texture
	{
		public bool isPlaying;

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Sprite : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		public float pitch = 1f;
		// How long the last play waits before it sounds.
		public float delay;

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float delay)
		{
			isPlaying = true;
			this.delay = delay;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f);
		/// <summary>
		/// Each image gets its own material in this stub, so a texture set on one shows on no
		/// other; in Unity an image without one reads the default UI material, which all such
		/// images share.
		/// </summary>
		public Material material = new Material();
	}

	public class Text : Behaviour
	{
		public string text;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}
