using UnityEngine;

/*
 *  En este script se almacenan los enum utilizados en todo el juego
 */

internal class Enums {
}

public enum LockOrKeyColor{
    Red,
    Green,
    Blue,
    Yellow
};

public enum AnimState{
    Idle, WalkUp, WalkDown, WalkLeft, WalkRight, CellPhone, IdleUp
};

/// <summary>
/// Damage worsens from Normal (0) to Terrible (3); reordering changes these integer values.
/// </summary>
public enum CubeDamagedState {
	Normal, Bad, VeryBad, Terrible
};

public enum CubeState {
	Locked, LockedAndDestroyed, Normal, Fall, Wall, Empty
};
