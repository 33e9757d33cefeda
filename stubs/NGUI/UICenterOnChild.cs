// Stand-in for NGUI's UICenterOnChild: on the grid whose children are the items, it moves the scroll
// view above it at once so that a child sits at the centre (the scroll view's parent's origin).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
    private UIScrollView scrollView;

    public GameObject centeredObject { get; private set; }

    private void OnEnable()
    {
        scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (scrollView == null)
        {
            return;
        }
        scrollView.centerOnChild = this;

        Transform area = scrollView.transform.parent;
        Vector3 centre = area != null ? area.position : Vector3.zero;
        Transform nearest = null;
        float best = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            float distance = Vector3.Distance(child.position, centre);
            if (child.gameObject.activeSelf && distance < best)
            {
                best = distance;
                nearest = child;
            }
        }
        if (nearest != null)
        {
            CenterOn(nearest);
        }
    }

    public void CenterOn(Transform target)
    {
        centeredObject = target.gameObject;
        if (scrollView == null)
        {
            scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (scrollView == null)
            {
                return;
            }
        }

        // The target's place in the scroll view's parent space is how far the view must move.
        Transform view = scrollView.transform;
        Vector3 offset = view.parent != null ? view.parent.InverseTransformPoint(target.position) : target.position;
        Vector3 pos = view.localPosition;
        if (scrollView.canMoveHorizontally)
        {
            pos.x -= offset.x;
        }
        if (scrollView.canMoveVertically)
        {
            pos.y -= offset.y;
        }
        view.localPosition = pos;
    }
}
