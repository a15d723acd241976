// Stand-in for the Unity engine, which is not here: only the members that the scripts in src/ call,
// with no renderer and no device, plus the frame loop (Engine) that the host drives in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object { public static void Destroy(Object obj) { } }

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public static void print(object message) { Debug.Log(message); }

		// Runs the routine to its first yield now; the frame loop resumes it once a frame.
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext()) Engine.routines.Add(routine);
		}
	}

	public class GameObject : Object
	{
		readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;

		public void SetActive(bool value) { activeSelf = value; }

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			if (component is MonoBehaviour behaviour) Engine.behaviours.Add(behaviour);
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
	}

	// The engine's loop: Start once on each new behaviour, all before any Update, then Update on each
	// active, enabled behaviour, then the running coroutines resume.
	public static class Engine
	{
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<IEnumerator> routines = new List<IEnumerator>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

		public static void Frame()
		{
			Func<MonoBehaviour, bool> live = b => b.enabled && b.gameObject.activeSelf;
			foreach (var b in behaviours.Where(live).Where(started.Add).ToList()) Call(b, "Start");
			foreach (var b in behaviours.Where(live).Where(started.Contains).ToList()) Call(b, "Update");
			foreach (var r in routines.ToList()) if (!r.MoveNext()) routines.Remove(r);
		}

		static void Call(MonoBehaviour behaviour, string method)
		{
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		// A new start of the game on the install in dataPath: no objects, default settings, prefs read again.
		public static void Reset(string dataPath)
		{
			behaviours.Clear();
			routines.Clear();
			started.Clear();
			Time.timeScale = 1;
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			Application.isEditor = false;
			Application.persistentDataPath = dataPath;
			PlayerPrefs.prefs = null;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	// Set by the host as the device would.
	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor;
		public static string identifier = "com.example.bubblegame";
		public static string persistentDataPath = Path.GetTempPath();
	}

	// Kept in a file in persistentDataPath, so that a later run reads back what Save wrote.
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> prefs;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, int> Prefs
		{
			get
			{
				return prefs ??= File.Exists(FilePath)
					? File.ReadAllLines(FilePath).Select(line => line.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
					: new Dictionary<string, int>();
			}
		}

		public static int GetInt(string key) { return Prefs.TryGetValue(key, out var value) ? value : 0; }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void Save() { File.WriteAllLines(FilePath, Prefs.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Screen
	{
		public static int width = 320, height = 180;
	}

	public struct Rect
	{
		public Rect(float x, float y, float width, float height) { }
	}

	public enum TextureFormat { RGB24 }

	// With no renderer the pixels stay blank; EncodeToPNG hands back their bytes, as no image encoder is here.
	public class Texture2D : Object
	{
		readonly byte[] pixels;
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { pixels = new byte[width * height * 3]; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		public byte[] EncodeToPNG() { return pixels; }
	}

	public class WaitForEndOfFrame { }

	// The Android bridge, standing in for the device: objects note the calls made on them, and
	// startActivity logs the intent it is handed.
	public class AndroidJavaObject
	{
		readonly string name;
		readonly List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			name = className + (args.Length > 0 ? "(" + string.Join(", ", args) + ")" : "");
		}

		public void Call(string method, params object[] args)
		{
			calls.Add(method + "(" + string.Join(", ", args) + ")");
			if (method == "startActivity") Debug.Log("startActivity: " + args[0]);
		}

		public T Call<T>(string method, params object[] args)
		{
			Call(method, args);
			return default(T);
		}

		public T GetStatic<T>(string field)
		{
			return (T)(typeof(T) == typeof(string) ? name + "." + field : (object)new AndroidJavaObject(name + "." + field));
		}

		public T CallStatic<T>(string method, params object[] args)
		{
			return (T)(object)new AndroidJavaObject(name + "." + method, args);
		}

		public override string ToString() { return (name + " " + string.Join(", ", calls)).Trim(); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Image : Behaviour { }

	public class Button : Behaviour
	{
		public bool interactable = true;
	}
}
