// The scenes that Unity would load from its scene files, built from code: the objects of Game1, End and Sample,
// with their serialized private fields set as Unity's serializer would.
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each builder runs whenever its level name is loaded, after Engine.Load has removed the old root
/// objects, so every load gets fresh objects.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.levels["Game1"] = Game1;
		Engine.levels["End"] = End;
		Engine.levels["Sample"] = () => new GameObject("SampleInfo").AddComponent<SampleInfo>();
	}

	/// <summary>
	/// The parent setter keeps the child's world position, the origin, so a child of an object at
	/// the origin sits at local zero.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Finds a private instance field declared on the component's own type by name; a misspelled
	/// name leaves GetField null and SetValue throws.
	/// </summary>
	static void Serialize(object component, string field, object value)
	{
		component.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(component, value);
	}

	/// <summary>
	/// Builds the shape that MapLoader clones for each map cell: a GameCube with a collider, and a
	/// Mesh child with Renderer and MeshFilter.
	/// </summary>
	static GameObject CubePrefab(GameObject prefabs, string name)
	{
		var cube = Child(prefabs, name);
		cube.AddComponent<GameCube>();
		cube.AddComponent<BoxCollider>();
		var mesh = Child(cube, "Mesh");
		mesh.AddComponent<Renderer>();
		mesh.AddComponent<MeshFilter>();
		return cube;
	}

	static void Game1()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		var gui = new GameObject("GUI");
		foreach(var keys in new[] { "RedKeys", "GreenKeys", "BlueKeys", "YellowKeys" })
			Child(gui, keys).AddComponent<GUIText>();
		new GameObject("Title").AddComponent<Renderer>();
		new GameObject("Stranger").AddComponent<Renderer>();
		// AddComponent has already run this component's Awake on the live object, so the skin
		// arrives only in time for Start and later messages.
		Serialize(new GameObject("CinematicManager").AddComponent<CinematicManager>(), "skin", new GUISkin());
		new GameObject("LocaleManager").AddComponent<LocaleManager>();

		// Prefabs live under an inactive object, as assets that nothing updates.
		var prefabs = new GameObject("Prefabs");
		// Deactivated before its children get components, so AddComponent skips their Awake; it
		// runs on the clones that Instantiate makes.
		prefabs.SetActive(false);
		var key = Child(prefabs, "Key");
		var normalCorrection = Child(key, "NormalCorrection");
		normalCorrection.AddComponent<CameraFacingBillboard>();
		normalCorrection.AddComponent<Key>();
		Child(normalCorrection, "Mesh").AddComponent<Renderer>();
		var cubeSwitch = Child(prefabs, "Switch");
		cubeSwitch.AddComponent<CubeSwitch>();
		cubeSwitch.AddComponent<BoxCollider>();
		var switchMesh = Child(cubeSwitch, "Mesh");
		switchMesh.AddComponent<Renderer>();
		Child(switchMesh, "interruptor");

		var mapLoader = new GameObject("MapLoader").AddComponent<MapLoader>();
		Serialize(mapLoader, "gameCubePrefab", CubePrefab(prefabs, "GameCube"));
		Serialize(mapLoader, "topCubePrefab", CubePrefab(prefabs, "TopCube"));
		Serialize(mapLoader, "lockPrefab", CubePrefab(prefabs, "Lock"));
		Serialize(mapLoader, "keyPrefab", key);
		Serialize(mapLoader, "switchPrefab", cubeSwitch);
		Serialize(mapLoader, "cubeDegradedMeshes", new[] { new Mesh(), new Mesh(), new Mesh(), new Mesh(), new Mesh() });
		Serialize(mapLoader, "lockedCubeDegradedMeshes", new[] { new Mesh() });
		Serialize(mapLoader, "wallTexture", new Texture2D());

		var player = new GameObject("Player");
		// Cells are matched on x and z, and map cubes stand at (column, 0, row), so the player
		// starts above column 1, row 1 of the first map.
		player.transform.position = new Vector3(1, 1, 1);
		player.AddComponent<CharacterGridMovement>();
		player.AddComponent<PlayerAnimator>();
		player.AddComponent<PlayerInventory>();
		var soundManager = new GameObject("SoundManager");
		soundManager.AddComponent<AudioSource>();
		// Gives null when no Resources/Sounds/Music.* file exists.
		Serialize(soundManager.AddComponent<SoundManager>(), "music", Resources.Load("Sounds/Music", typeof(AudioClip)));
		new GameObject("Crow").AddComponent<Crow>();
	}

	static void End()
	{
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("Player1").AddComponent<PlayerAnimator>();
		new GameObject("Player2").AddComponent<PlayerAnimator>();
		new GameObject("Stranger").AddComponent<Renderer>();
		new GameObject("LocaleManager").AddComponent<LocaleManager>();
	}
}
