/*
 * Turns numbered text maps from Resources into GameCube instances, one per character, at (column,
 * 0, row), and gives each the prefabs, meshes and texture it needs before setting it up from that
 * character. Maps are stacked along z, damaged more with each map.
 */
using UnityEngine;

public class MapLoader : MonoBehaviour
{
	[SerializeField] private GameObject gameCubePrefab;
	[SerializeField] private GameObject topCubePrefab;
	[SerializeField] private GameObject keyPrefab;
	[SerializeField] private GameObject switchPrefab;
	[SerializeField] private GameObject lockPrefab;
	[SerializeField] private Mesh[] cubeDegradedMeshes;
	[SerializeField] private Mesh[] lockedCubeDegradedMeshes;
	[SerializeField] private Texture2D wallTexture;
	private bool canReset;

	public bool CanReset
	{
		get { return canReset; }
		set { canReset = value; }
	}

	// Carga Maps/Map1, Maps/Map2... hasta que falte uno; cada mapa va detras del anterior y mas deteriorado
	public void LoadMaps()
	{
		int firstRow = 0;

		for(int number = 1; ; number++)
		{
			var map = (TextAsset)Resources.Load("Maps/Map" + number, typeof(TextAsset));

			if(map == null)
			{
				return;
			}

			// Map1 gets damage state 0, Map2 state 1, and so on up to Terrible.
			var damagedState = (CubeDamagedState)System.Math.Min(number - 1, (int)CubeDamagedState.Terrible);
			// Empty lines are dropped, so they add no rows.
			var rows = map.text.Replace("\r", string.Empty).Split('\n', System.StringSplitOptions.RemoveEmptyEntries);

			for(int row = 0; row < rows.Length; row++)
			{
				for(int column = 0; column < rows[row].Length; column++)
				{
					var cube = (GameObject)Instantiate(gameCubePrefab, new Vector3(column, 0, firstRow + row), Quaternion.identity);
					var gameCube = cube.GetComponent<GameCube>();
					gameCube.TopCube = topCubePrefab;
					gameCube.Key = keyPrefab;
					gameCube.CubeSwitch = switchPrefab;
					gameCube.LockPrefab = lockPrefab;
					gameCube.CubeDegradedMeshes = cubeDegradedMeshes;
					gameCube.LockedCubeDegradedMeshes = lockedCubeDegradedMeshes;
					gameCube.WallTexture = wallTexture;
					gameCube.setInitialCube(rows[row][column].ToString(), damagedState);
				}
			}

			// A first map of 5 rows puts the second at z = 5.
			firstRow += rows.Length;
		}
	}
}
