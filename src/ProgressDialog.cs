/*
 * Shows a text label by activating its own GameObject, and hides it by deactivating it.
 */
using UnityEngine;

public class ProgressDialog : MonoBehaviour 
{
    public UILabel label;

    public void Show(string text)
    {
        label.text = text;
        gameObject.SetActive(true);
    }

	public void Hide()
    {
        gameObject.SetActive(false);
    }
}
