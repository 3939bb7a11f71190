/*
 * Holds one inspector-set boolean, forceDisableStatic, and has no behaviour of its own.
 */
using UnityEngine;

public class AutoStatic : MonoBehaviour {
	public bool forceDisableStatic;
}
