/*
 * Moves the player one grid cell per arrow key after checking the cubes in the target cell: no
 * floor or a wall blocks it, a locked lock takes one key of its colour, and keys and switches
 * there are collected and set off. The floor cube left behind is then told to fall. CanMove turns
 * the whole response off.
 */
using UnityEngine;

public class CharacterGridMovement : MonoBehaviour
{
	private bool canMove = true;

	public bool CanMove
	{
		get { return canMove; }
		set { canMove = value; }
	}

	public void Update()
	{
		if(!canMove)
		{
			return;
		}

		// The else-if chain takes at most one step per frame, favouring up, down, left, right in
		// that order.
		if(Input.GetKeyDown(KeyCode.UpArrow))
		{
			Move(new Vector3(0, 0, 1), AnimState.WalkUp);
		}
		else if(Input.GetKeyDown(KeyCode.DownArrow))
		{
			Move(new Vector3(0, 0, -1), AnimState.WalkDown);
		}
		else if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			Move(new Vector3(-1, 0, 0), AnimState.WalkLeft);
		}
		else if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			Move(new Vector3(1, 0, 0), AnimState.WalkRight);
		}
	}

	// La casilla de destino decide: sin suelo o con muro no se mueve, una cerradura pide una llave de su color
	private void Move(Vector3 direction, AnimState walkState)
	{
		// Set before the checks, so a blocked step still shows the walk animation.
		GetComponent<PlayerAnimator>().AnimationState = walkState;

		var target = transform.position + direction;
		GameCube floor = null;
		GameCube leftFloor = null;
		GameCube cellLock = null;

		foreach(GameCube cube in FindObjectsOfType(typeof(GameCube)))
		{
			if(IsAt(cube, transform.position) && cube.transform.position.y == 0)
			{
				leftFloor = cube;
			}

			if(!IsAt(cube, target))
			{
				continue;
			}

			if(cube.transform.position.y == 0)
			{
				floor = cube;
			}
			else if(cube.State == CubeState.Wall)
			{
				return;
			}
			else if(cube.gameObject.tag == "Lock" && cube.State == CubeState.Locked)
			{
				cellLock = cube;
			}
		}

		if(floor == null)
		{
			return;
		}

		if(cellLock != null)
		{
			// A change of 0 just reads the count: with one red key the lock opens and the count
			// drops to 0; with none the step is refused.
			if(ChangeKeys(cellLock.LockColor, 0) == 0)
			{
				return;
			}

			ChangeKeys(cellLock.LockColor, -1);
			cellLock.ChangeState(CubeState.LockedAndDestroyed);
		}

		foreach(Key key in FindObjectsOfType(typeof(Key)))
		{
			if(IsAt(key, target))
			{
				ChangeKeys(key.KeyColor, 1);
				Destroy(key.transform.parent.gameObject);
			}
		}

		foreach(CubeSwitch cubeSwitch in FindObjectsOfType(typeof(CubeSwitch)))
		{
			if(IsAt(cubeSwitch, target))
			{
				cubeSwitch.ActivateSwitch();
			}
		}

		leftFloor.ActivateFallDown(1f);
		transform.position = target;
	}

	/// <summary>
	/// Exact float comparison, which holds while positions stay on whole numbers.
	/// </summary>
	private static bool IsAt(Component component, Vector3 cell)
	{
		return component.transform.position.x == cell.x && component.transform.position.z == cell.z;
	}

	// Suma change a las llaves de ese color en el inventario y devuelve cuantas quedan
	private int ChangeKeys(LockOrKeyColor color, int change)
	{
		var inventory = GetComponent<PlayerInventory>();

		switch(color)
		{
			case LockOrKeyColor.Red:
				return inventory.NumberOfRedKeys += change;
			case LockOrKeyColor.Green:
				return inventory.NumberOfGreenKeys += change;
			case LockOrKeyColor.Blue:
				return inventory.NumberOfBlueKeys += change;
			default:
				return inventory.NumberOfYellowKeys += change;
		}
	}
}
