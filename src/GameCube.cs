/*
 * A level cell that builds what stands on it from a one-character code and applies the look for
 * its own state. setInitialCube stacks wall cubes for a number, or places a fall marker, a
 * coloured lock, a coloured key or a switch for a letter. The prefabs, meshes and texture must be
 * assigned through the properties before setInitialCube runs, because it instantiates and indexes
 * them. ChangeState stores the state and applies its look, and Start applies the stored state
 * again. The Fall state only marks the cube; ActivateFallDown later shakes it and drops it.
 */
using System.Collections;
using UnityEngine;

public class GameCube : MonoBehaviour
{
	private GameObject topCube;
	private GameObject key;
	private GameObject cubeSwitch;
	private GameObject lockPrefab;
	/// <summary>
	/// Guards the removal branch so its sound and shrink run only once, however often
	/// LockedAndDestroyed is set.
	/// </summary>
	private bool destroyed;
	/// <summary>
	/// Set only by the Fall state; ActivateFallDown does nothing for cubes that were never marked.
	/// </summary>
	private bool markedForFall;
	private Mesh[] cubeDegradedMeshes;
	private Mesh[] lockedCubeDegradedMeshes;
	/// <summary>
	/// Read only when entering Locked, so it has to be assigned before ChangeState(Locked) for the
	/// tint to match.
	/// </summary>
	private LockOrKeyColor lockColor = LockOrKeyColor.Blue;
	private CubeState state = CubeState.Normal;

	public LockOrKeyColor LockColor
	{
		get { return lockColor; }
		set { lockColor = value; }
	}

	public GameObject TopCube
	{
		get { return topCube; }
		set { topCube = value; }
	}

	public GameObject Key
	{
		get { return key; }
		set { key = value; }
	}

	public CubeState State
	{
		get { return state; }
		set { state = value; }
	}

	public GameObject CubeSwitch
	{
		get { return cubeSwitch; }
		set { cubeSwitch = value; }
	}

	public Mesh[] CubeDegradedMeshes
	{
		get { return cubeDegradedMeshes; }
		set { cubeDegradedMeshes = value; }
	}

	public Mesh[] LockedCubeDegradedMeshes
	{
		get { return lockedCubeDegradedMeshes; }
		set { lockedCubeDegradedMeshes = value; }
	}

	public GameObject LockPrefab
	{
		get { return lockPrefab; }
		set { lockPrefab = value; }
	}

	private Texture2D wallTexture;

	public Texture2D WallTexture
	{
		get { return wallTexture; }
		set { wallTexture = value; }
	}

	/// <summary>
	/// Cubes spawned by setInitialCube already had ChangeState called right after Instantiate; this
	/// applies the same state again when they start.
	/// </summary>
	public void Start()
	{
		ChangeState(state);
	}

	public void Update()
	{

	}

	public void setInitialCube(string initialState, CubeDamagedState damagedState)
	{
		GameObject tempCube;
		GameObject tempKey;
		int result;

		// A numeric code stacks that many cubes: "3" places wall cubes at heights +1, +2 and +3 as
		// children. A code of "0" or a negative number places none, and this cube's own state is
		// left unchanged.
		if(int.TryParse(initialState, out result))
		{
			for (int i = 1; i <= result; i++)
			{
				tempCube = (GameObject)Instantiate(TopCube, new Vector3(transform.position.x, transform.position.y + 1 * i, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;

				// The TopCube prefab needs a child named Mesh, or this lookup fails.
				tempCube.transform.Find("Mesh").renderer.material.mainTexture = wallTexture;

				// Integer Random.Range excludes its upper bound, so this picks 1 to 4, one of four
				// 90-degree yaw turns.
				int direction = Random.Range(1, 5);
                switch (direction)
				{
					case 1:
						tempCube.transform.localEulerAngles = new Vector3(-90, 0, 0);
						break;
					case 2:
						tempCube.transform.localEulerAngles = new Vector3(-90, 90, 0);
						break;
					case 3:
						tempCube.transform.localEulerAngles = new Vector3(-90, 180, 0);
						break;
					case 4:
						tempCube.transform.localEulerAngles = new Vector3(-90, 270, 0);
						break;
				}

				tempCube.GetComponent<GameCube>().ChangeState(CubeState.Wall);

				// The upper bound is excluded, so Normal uses index 0, Bad 0 to 1, VeryBad 0 to 2
				// and Terrible 0 to 4. For Terrible the array needs at least five meshes.
				switch(damagedState)
				{
					case CubeDamagedState.Normal:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = cubeDegradedMeshes[Random.Range(0, 1)];
						break;
					case CubeDamagedState.Bad:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = cubeDegradedMeshes[Random.Range(0, 2)];
						break;
					case CubeDamagedState.VeryBad:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = cubeDegradedMeshes[Random.Range(0, 3)];
						break;
					case CubeDamagedState.Terrible:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = cubeDegradedMeshes[Random.Range(0, 5)];
						break;
				}
			}

			return;
		}

		switch(initialState)
		{
			// X puts an invisible Empty cube above and marks this cube to fall.
			case "X":
				tempCube = (GameObject)Instantiate(TopCube, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;
				tempCube.GetComponent<GameCube>().ChangeState(CubeState.Empty);
				ChangeState(CubeState.Fall);
				break;
			// Each lock code places the lock prefab above and tags it Lock. The colour is set
			// before Locked because Locked reads lockColor to tint the mesh.
			case "R":
				tempCube = (GameObject)Instantiate(lockPrefab, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;
				tempCube.transform.localEulerAngles = new Vector3(-90, -90, 0);
				tempCube.tag = "Lock";

				switch(damagedState)
				{
					case CubeDamagedState.Normal:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[0];
						break;
					default:
						// With integer bounds Random.Range(0, 1) returns 0, so every damage level
						// gets the first locked mesh.
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[Random.Range(0, 1)];
						break;
				}

				tempCube.GetComponent<GameCube>().LockColor = LockOrKeyColor.Red;
				tempCube.GetComponent<GameCube>().ChangeState(CubeState.Locked);
				ChangeState(CubeState.Normal);
				break;
			case "G":
				tempCube = (GameObject)Instantiate(lockPrefab, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;
				tempCube.transform.localEulerAngles = new Vector3(-90, -90, 0);
				tempCube.tag = "Lock";

				switch(damagedState)
				{
					case CubeDamagedState.Normal:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[0];
						break;
					default:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[Random.Range(0, 1)];
						break;
				}

				tempCube.GetComponent<GameCube>().LockColor = LockOrKeyColor.Green;
				tempCube.GetComponent<GameCube>().ChangeState(CubeState.Locked);
				ChangeState(CubeState.Normal);
				break;
			case "B":
				tempCube = (GameObject)Instantiate(lockPrefab, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;
				tempCube.transform.localEulerAngles = new Vector3(-90, -90, 0);
				tempCube.tag = "Lock";

				switch(damagedState)
				{
					case CubeDamagedState.Normal:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[0];
						break;
					default:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[Random.Range(0, 1)];
						break;
				}

				tempCube.GetComponent<GameCube>().LockColor = LockOrKeyColor.Blue;
				tempCube.GetComponent<GameCube>().ChangeState(CubeState.Locked);
				ChangeState(CubeState.Normal);
				break;
			case "Y":
				tempCube = (GameObject)Instantiate(lockPrefab, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;
				tempCube.transform.localEulerAngles = new Vector3(-90, -90, 0);
				tempCube.tag = "Lock";

				switch(damagedState)
				{
					case CubeDamagedState.Normal:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[0];
						break;
					default:
						tempCube.GetComponentInChildren<MeshFilter>().mesh = LockedCubeDegradedMeshes[Random.Range(0, 1)];
						break;
				}

				tempCube.transform.localEulerAngles = new Vector3(-90, -90, 0);
				tempCube.GetComponent<GameCube>().LockColor = LockOrKeyColor.Yellow;
				tempCube.GetComponent<GameCube>().ChangeState(CubeState.Locked);
				ChangeState(CubeState.Normal);
				break;
			// Lower-case codes place keys. The billboard is pointed at the main camera, and the
			// colour is set both on the Key component and on the mesh.
			case "r":
				tempKey = (GameObject)Instantiate(key, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempKey.transform.parent = transform;
				tempKey.GetComponentInChildren<CameraFacingBillboard>().m_Camera = Camera.mainCamera;
				tempKey.GetComponentInChildren<Key>().KeyColor = LockOrKeyColor.Red;
				tempKey.transform.Find("NormalCorrection/Mesh").renderer.material.color = Color.red;
				break;
			case "g":
				tempKey = (GameObject)Instantiate(key, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempKey.transform.parent = transform;
				tempKey.GetComponentInChildren<CameraFacingBillboard>().m_Camera = Camera.mainCamera;
				tempKey.GetComponentInChildren<Key>().KeyColor = LockOrKeyColor.Green;
				tempKey.transform.Find("NormalCorrection/Mesh").renderer.material.color = Color.green;
				break;
			case "b":
				tempKey = (GameObject)Instantiate(key, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempKey.transform.parent = transform;
				tempKey.GetComponentInChildren<CameraFacingBillboard>().m_Camera = Camera.mainCamera;
				tempKey.GetComponentInChildren<Key>().KeyColor = LockOrKeyColor.Blue;
				tempKey.transform.Find("NormalCorrection/Mesh").renderer.material.color = Color.blue;
				break;
			case "y":
				tempKey = (GameObject)Instantiate(key, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempKey.transform.parent = transform;
				tempKey.GetComponentInChildren<CameraFacingBillboard>().m_Camera = Camera.mainCamera;
				tempKey.GetComponentInChildren<Key>().KeyColor = LockOrKeyColor.Yellow;
				tempKey.transform.Find("NormalCorrection/Mesh").renderer.material.color = Color.yellow;
				break;
			// S places a switch tinted half-transparent red.
			case "S":
				tempCube = (GameObject)Instantiate(cubeSwitch, new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), Quaternion.identity);
				tempCube.transform.parent = transform;
				tempCube.transform.Find("Mesh").renderer.material.color = new Color(1, 0, 0, 0.5f);
				break;
		}
	}

	/// <summary>
	/// The state is stored before the switch, so even states with no visual change, such as Normal
	/// and Wall, are recorded.
	/// </summary>
	public void ChangeState(CubeState newState)
	{
		state = newState;

		switch(newState)
		{
			case CubeState.Locked:
				switch(lockColor)
				{
					case LockOrKeyColor.Red:
						transform.Find("Mesh").renderer.material.color = Color.red;
						break;
					case LockOrKeyColor.Green:
						transform.Find("Mesh").renderer.material.color = Color.green;
						break;
					case LockOrKeyColor.Blue:
						transform.Find("Mesh").renderer.material.color = Color.blue;
						break;
					case LockOrKeyColor.Yellow:
						transform.Find("Mesh").renderer.material.color = Color.yellow;
						break;
				}
				break;
			case CubeState.LockedAndDestroyed:
				if(!destroyed)
				{
					var clip = (AudioClip)Resources.Load("Sounds/Lock", typeof(AudioClip));
					iTween.Stab(gameObject, clip, 0);
					// The collider is removed first so the lock stops colliding during the
					// half-second shrink.
					Destroy(GetComponent<BoxCollider>());
					// iTween calls DeleteCube by name when the shrink completes, so renaming that
					// private method breaks the removal.
					iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero,
					                                       "time", .5f,
					                                       "easetype", iTween.EaseType.easeInOutSine,
					                                       "oncompletetarget", gameObject,
					                                       "oncomplete", "DeleteCube"));
					destroyed = true;
				}
				break;
			case CubeState.Normal:
				break;
			case CubeState.Fall:
				markedForFall = true;
				break;
			case CubeState.Wall:
				break;
			case CubeState.Empty:
				// Only the child mesh's renderer is hidden; the object itself stays in the scene.
				transform.Find("Mesh").renderer.enabled = false;
				break;
		}
	}

	public void ActivateFallDown(float time)
	{
		if(markedForFall)
		{
			StartCoroutine(ActivateFall(time));
		}
	}

	/// <summary>
	/// Only the child Mesh moves. For example, with secondsBeforeFall of 2 it shakes from 2 to 3
	/// seconds, then drops 15 units and fades out from 3 to 5 seconds after the one-second delay.
	/// </summary>
	public IEnumerator ActivateFall(float secondsBeforeFall)
	{
		yield return new WaitForSeconds(secondsBeforeFall);
		iTween.ShakePosition(transform.Find("Mesh").gameObject, new Vector3(.05f, 0, .05f), 1);
		yield return new WaitForEndOfFrame();
		iTween.MoveBy(transform.Find("Mesh").gameObject,
		              iTween.Hash("amount", new Vector3(0, -15, 0),
		              "time", 2f,
		              "delay", 1f,
		              "easetype", iTween.EaseType.easeInSine));
		iTween.FadeTo(transform.Find("Mesh").gameObject, iTween.Hash("alpha", 0,
		                                                             "time", 2f,
		                                                             "delay", 1f,
		                                                             "easetype", iTween.EaseType.easeInSine));
	}

	private void DeleteCube()
	{
		Destroy(gameObject);
	}
}
