/*
 * Holds a static amazon flag, which is false unless other code sets it.
 */
using UnityEngine;

[System.Serializable]
public class SMFBuildSettings : ScriptableObject {
	public static bool amazon = false;
}
