/*
 * Keeps counts of red, green, blue and yellow keys in fields set in the Inspector, which other
 * code reads or changes through properties that store any value unchecked. Every frame the counts
 * are copied into four GUI text objects found by path.
 */
using UnityEngine;

public class PlayerInventory : MonoBehaviour {

	// Atributos
	[SerializeField] 
	private int numberOfRedKeys;
	[SerializeField] 
	private int numberOfGreenKeys;
	[SerializeField] 
	private int numberOfBlueKeys;
	[SerializeField] 
	private int numberOfYellowKeys;

	// Properties
	public int NumberOfRedKeys{
		get{ return numberOfRedKeys; }
		set{ numberOfRedKeys = value; }
	}

	public int NumberOfGreenKeys{
		get{ return numberOfGreenKeys; }
		set{ numberOfGreenKeys = value; }
	}

	public int NumberOfBlueKeys{
		get{ return numberOfBlueKeys; }
		set{ numberOfBlueKeys = value; }
	}

	public int NumberOfYellowKeys{
		get{ return numberOfYellowKeys; }
		set{ numberOfYellowKeys = value; }
	}

	/// <summary>
	/// Each label shows "x " followed by the count, so three blue keys read "x 3".
	/// </summary>
	public void Update(){
		// Actualizamos las llaves del inventario en la GUI	
		GameObject.Find ("GUI/RedKeys").guiText.text = "x " + numberOfRedKeys;
		GameObject.Find ("GUI/BlueKeys").guiText.text = "x " + numberOfBlueKeys;
		GameObject.Find ("GUI/GreenKeys").guiText.text = "x " + NumberOfGreenKeys;
		GameObject.Find ("GUI/YellowKeys").guiText.text = "x " + numberOfYellowKeys;
	}	

}
