/*
 * Fires the title animator's TapToStart trigger on the first frame any touch begins, then never
 * checks again.
 */
using UnityEngine;

public class TapToStart : MonoBehaviour 
{
    public Animator titleAnimator;
    private bool fired;

    private void Update()
    {
        if (!fired)
        {
            int touchCount = Input.touchCount;
            // Every touch is scanned, so any finger starting a press counts.
            for (int i = 0; i < touchCount; i++)
            {
                if (Input.GetTouch(i).phase == TouchPhase.Began)
                {
                    titleAnimator.SetTrigger("TapToStart");
                    fired = true;
                    break;
                }
            }
        }
    }
}
