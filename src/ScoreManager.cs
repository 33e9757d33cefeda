/*
 * Shows a floating score at a world position using the first inactive child ScorePopup. The
 * position is projected to the screen by the main camera, converted to a world point by the UI
 * camera and raised by yOffset. If every popup is active, nothing is shown.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{

    public Color regularColor;
    public Color comboColor;
    public Color bonusColor;
    public Camera uiCamera;
    ScorePopup[] popups;
    public float yOffset;

    // Use this for initialization
    void Start()
    {
        popups = GetComponentsInChildren<ScorePopup>();
    }

    public void ShowScore(int score, Vector3 worldPosition, Color newColor, float duration)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPosition);
        foreach (ScorePopup popup in popups)
        {
            if (!popup.isActive)
            {
                screenPos = uiCamera.ScreenToWorldPoint(screenPos);
                screenPos.y += yOffset;
                popup.Deploy(score, screenPos, newColor, duration);
                break;
            }
        }
    }
}
