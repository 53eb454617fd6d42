// Stand-in for the Unity engine: objects, components and transforms (no rendering, no physics).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Awake runs on every component of the clone, even inactive ones, where Unity skips
		/// inactive objects; only a GameObject original is accepted.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var clone = Clone((GameObject)original, null);
			clone.transform.position = position;
			foreach(var component in clone.Tree().SelectMany(o => o.components).ToArray())
				Engine.Call(component, "Awake");
			return clone;
		}

		static GameObject Clone(GameObject original, Transform parent)
		{
			var clone = new GameObject(original.name) { tag = original.tag, active = original.active };
			clone.transform.parent = parent;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localEulerAngles = original.transform.localEulerAngles;
			clone.transform.localScale = original.transform.localScale;
			foreach(var component in original.components.Skip(1))
			{
				var copy = (Component)component.MemberwiseClone();
				copy.gameObject = clone;
				if(copy is Renderer renderer)
					renderer.material = (Material)renderer.material.MemberwiseClone();
				clone.components.Add(copy);
			}
			foreach(var child in original.transform.children)
				Clone(child.gameObject, clone.transform);
			return clone;
		}

		public static void Destroy(Object obj) => Engine.destroyed.Add(obj);

		public static Object FindObjectOfType(System.Type type) => FindObjectsOfType(type).FirstOrDefault();

		public static Object[] FindObjectsOfType(System.Type type) =>
			GameObject.all.Where(o => o.live).SelectMany(o => o.components).Where(type.IsInstanceOfType).ToArray();

		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, destroyed, keep;
		public readonly Transform transform;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			components.Add(transform = new Transform { gameObject = this });
			all.Add(this);
		}

		internal bool live => !destroyed && active && (transform.parent == null || transform.parent.gameObject.live);

		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

		public void SetActive(bool value) => active = value;

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			if(live)
				Engine.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => Tree().SelectMany(o => o.components).OfType<T>().FirstOrDefault();

		/// <summary>
		/// Unlike Unity, a name without '/' matches only root objects, and the children on a path
		/// are not checked for being active.
		/// </summary>
		public static GameObject Find(string path)
		{
			var names = path.Split('/', 2);
			var root = all.FirstOrDefault(o => o.transform.parent == null && o.name == names[0] && o.live);
			return names.Length == 1 ? root : root?.transform.Find(names[1])?.gameObject;
		}

		/// <summary>
		/// A method no component has is ignored silently, where Unity logs an error unless
		/// DontRequireReceiver is given.
		/// </summary>
		public void SendMessage(string method)
		{
			foreach(var component in components.ToArray())
				Engine.Call(component, method);
		}

		public void SendMessageUpwards(string method, SendMessageOptions options)
		{
			SendMessage(method);
			transform.parent?.gameObject.SendMessageUpwards(method, options);
		}

		public GUIText guiText => GetComponent<GUIText>();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.GetComponent<Renderer>();
		public AudioSource audio => gameObject.GetComponent<AudioSource>();
		internal bool live => gameObject.live && gameObject.components.Contains(this);

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessageUpwards(string method, SendMessageOptions options) => gameObject.SendMessageUpwards(method, options);
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition, localEulerAngles, localScale = new Vector3(1, 1, 1);

		/// <summary>
		/// Parents shift positions only; their rotation and scale are ignored, unlike Unity.
		/// </summary>
		public Vector3 position
		{
			get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
			set => localPosition = parentTransform == null ? value : value - parentTransform.position;
		}

		public Transform parent
		{
			get => parentTransform;
			set
			{
				var kept = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = kept;
			}
		}

		public Vector3 forward
		{
			get
			{
				var angle = localEulerAngles.y * System.Math.PI / 180;
				return new Vector3((float)System.Math.Sin(angle), 0, (float)System.Math.Cos(angle));
			}
		}

		public Transform Find(string path)
		{
			var found = this;
			foreach(var name in path.Split('/'))
				found = found?.children.FirstOrDefault(c => c.gameObject.name == name);
			return found;
		}
	}
}
