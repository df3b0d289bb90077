/*
 * Only fields: a static tick shared by all instances, plus per-object targets and flags.
 */
using UnityEngine;

public class KeyDownHelper : MonoBehaviour {
	private static int lastTick = 0;

	public GameObject goToJump;
	public bool isFocus;
	public GameObject functionTarget;
	public string functionName;
	private bool originFocus;
}
