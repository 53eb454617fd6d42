/*
 * Holds the colour a collected key adds to the inventory.
 */
using UnityEngine;

public class Key : MonoBehaviour
{
	private LockOrKeyColor keyColor;

	public LockOrKeyColor KeyColor
	{
		get { return keyColor; }
		set { keyColor = value; }
	}
}
