// Stand-in for NGUI's UIScrollView: which axes it moves along (horizontal by default) and its centring
// component. There is no dragging.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public UICenterOnChild centerOnChild;
    public bool canMoveHorizontally = true;
    public bool canMoveVertically = false;
}
