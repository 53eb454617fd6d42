/*
 * Moves the object ten units along its facing over five seconds at constant speed, turned along
 * the path, and loops from the start.
 */
using UnityEngine;

public class Crow : MonoBehaviour
{
	public void Start()
	{
		Vector3 destTrans = transform.position + transform.forward * 10;
		iTween.MoveTo(gameObject, iTween.Hash("path", new[] { transform.position, destTrans},
		                                      "time", 5f,
		                                      "looptype", iTween.LoopType.loop,
		                                      "orienttopath", true,
		                                      "easetype", iTween.EaseType.linear));
	}

	public void Update()
	{

	}
}
