// Stand-in for NGUI's NGUITools: activating an object and finding a component on it or its parents.
using UnityEngine;

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        T found = go.GetComponent<T>();
        Transform parent = go.transform.parent;
        while (found == null && parent != null)
        {
            found = parent.gameObject.GetComponent<T>();
            parent = parent.parent;
        }
        return found;
    }
}
