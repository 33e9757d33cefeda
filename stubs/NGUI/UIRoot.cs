// Stand-in for NGUI's UIRoot: marks the root of the interface; it has no members.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
