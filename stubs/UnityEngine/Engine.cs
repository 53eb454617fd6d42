// Stand-in for the Unity engine: the frame loop, messages and coroutines, levels, input, the text GUI, resources and player prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// The host's side: it registers the level builders, passes input and steps the frames.
	public static class Engine
	{
		public static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static List<string> screen = new List<string>();
		internal static readonly List<Object> destroyed = new List<Object>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double until)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
		internal static KeyCode? key;
		internal static string click, field, level;
		static KeyCode? pressed;
		static string typed;
		static double time;

		public static void Press(KeyCode arrow) => pressed = arrow;

		public static void Type(string line) => typed = line;

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			time += deltaTime;
			key = pressed;
			pressed = null;
			click = screen.Contains("[Button] " + typed) ? typed : null;
			field = click == null ? typed : null;
			typed = null;
			foreach(var behaviour in Behaviours())
			{
				if(!behaviour.started)
				{
					behaviour.started = true;
					Call(behaviour, "Start");
				}
				Call(behaviour, "Update");
			}
			// Any yield other than WaitForSeconds waits no time, so a coroutine started in Start
			// or Update resumes later in the same Step; in Unity a yield of null waits for the
			// next frame.
			foreach(var waiting in routines.ToArray())
			{
				if(waiting.owner.live && time < waiting.until)
					continue;
				routines.Remove(waiting);
				if(waiting.owner.live)
					Run(waiting.owner, waiting.routine);
			}
			screen = new List<string>();
			foreach(var behaviour in Behaviours())
				Call(behaviour, "OnGUI");
			foreach(GUIText text in Object.FindObjectsOfType(typeof(GUIText)))
				Draw("GUIText " + text.gameObject.name, text.text);
			while(level != null)
				Load();
			foreach(var obj in destroyed.ToArray())
			{
				if(obj is Component component)
					component.gameObject.components.Remove(component);
				else if(obj is GameObject gameObject)
					Remove(gameObject);
			}
			destroyed.Clear();
		}

		static List<MonoBehaviour> Behaviours() => Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().ToList();

		static void Load()
		{
			var name = level;
			level = null;
			foreach(var root in GameObject.all.Where(o => o.transform.parent == null && !o.keep).ToArray())
				Remove(root);
			levels[name]();
			Application.loadedLevelName = name;
			foreach(var behaviour in Behaviours())
				Call(behaviour, "OnLevelWasLoaded");
		}

		static void Remove(GameObject gameObject)
		{
			gameObject.transform.parent = null;
			foreach(var removed in gameObject.Tree().ToArray())
			{
				removed.destroyed = true;
				GameObject.all.Remove(removed);
			}
		}

		// A message is a method of that name, public or private; Unity logs a script's exception and goes on.
		internal static void Call(object target, string method)
		{
			// Unlike Unity, the exception is dropped without being logged.
			try
			{
				target.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(target, null);
			}
			catch(TargetInvocationException)
			{
			}
		}

		internal static void Run(MonoBehaviour owner, IEnumerator routine)
		{
			if(routine.MoveNext())
				routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal static void Draw(string kind, string text) => screen.Add("[" + kind + "] " + text);
	}

	public static class Time
	{
		public static float deltaTime;
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);

		/// <summary>
		/// Unity's float Range can return max; this one never does.
		/// </summary>
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Resources
	{
		// path.txt is a TextAsset, any other path.* a sound, under Resources/ beside the program.
		public static Object Load(string path, Type type)
		{
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if(File.Exists(file + ".txt"))
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
			return Directory.GetFiles(Path.GetDirectoryName(file), Path.GetFileName(file) + ".*").Any() ? new AudioClip { name = Path.GetFileName(path) } : null;
		}
	}

	// Kept in a file beside the program, as Unity keeps them between runs.
	public static class PlayerPrefs
	{
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs => prefs ??= File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();

		public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");

		public static void SetString(string key, string value)
		{
			if(GetString(key) == value)
				return;
			Prefs[key] = value;
			// Writes the file on every change, where Unity's PlayerPrefs saves on quit or
			// PlayerPrefs.Save.
			File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
		}

		public static int GetInt(string key, int defaultValue = 0) => Prefs.ContainsKey(key) ? int.Parse(Prefs[key]) : defaultValue;

		public static void SetInt(string key, int value) => SetString(key, value.ToString());

		public static void DeleteAll()
		{
			Prefs.Clear();
			File.Delete(file);
		}
	}

	public static class Application
	{
		public static string loadedLevelName;

		public static void LoadLevel(string name) => Engine.level = name;

		/// <summary>
		/// Prints the URL instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only the four arrows exist; Unity's KeyCode has many more keys.
		/// </summary>
		UpArrow, DownArrow, LeftArrow, RightArrow
	}

	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) => Engine.key == key;
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class WaitForEndOfFrame
	{
	}

	public enum SendMessageOptions
	{
		DontRequireReceiver
	}

	public class SerializeField : Attribute
	{
	}

	// Each call draws one line of the frame's screen; a typed line clicks the first button of that label, else fills the first TextField.
	public static class GUI
	{
		public static GUISkin skin;

		public static void Box(Rect position, string text) => Engine.Draw("Box", text);

		public static void Label(Rect position, string text) => Engine.Draw("Label", text);

		public static bool Button(Rect position, string text)
		{
			Engine.Draw("Button", text);
			if(Engine.click != text)
				return false;
			Engine.click = null;
			return true;
		}

		public static string TextField(Rect position, string text, int maxLength)
		{
			if(Engine.field != null)
				text = Engine.field.Substring(0, Math.Min(maxLength, Engine.field.Length));
			Engine.field = null;
			Engine.Draw("TextField", text);
			return text;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) => GUI.Label(new Rect(), text);

		public static bool Button(string text) => GUI.Button(new Rect(), text);

		/// <summary>
		/// Unlike Unity, no layout happens; each control still draws its own line.
		/// </summary>
		public static void BeginHorizontal()
		{
		}

		public static void EndHorizontal()
		{
		}
	}
}
