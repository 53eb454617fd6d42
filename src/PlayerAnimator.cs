/*
 * Holds the animation state that movement sets and an IsMan flag; nothing here acts on them.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
	private bool isMan = true;
	private AnimState animationState = AnimState.Idle;

	public bool IsMan
	{
		get { return isMan; }
		set { isMan = value; }
	}

	public AnimState AnimationState
	{
		get { return animationState; }
		set { animationState = value; }
	}
}
