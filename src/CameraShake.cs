using UnityEngine;

/// <summary>
/// Held by PlayerControls; it has no behaviour of its own.
/// </summary>
public class CameraShake : MonoBehaviour
{
}
