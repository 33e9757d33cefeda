using UnityEngine;

/// <summary>
/// Score Popup.
/// 
/// Responsible for generating score popups.
/// When deployed:
/// Initialises the tween components and label
/// Positions score where target was hit
/// Plays tweening animation
/// </summary>
public class ScorePopup : MonoBehaviour 
{
    public bool isActive = false;
    private TweenColor tweenColor;
    private TweenPosition tweenPosition;
    private TweenScale tweenScale;
    private UILabel label;

    private void Start()
    {
        tweenColor = GetComponentInChildren<TweenColor>();
        tweenPosition = GetComponentInChildren<TweenPosition>();
        tweenScale = GetComponentInChildren<TweenScale>();
        label = GetComponentInChildren<UILabel>();

        // Scores are not deployed by default.
        gameObject.SetActive(false);
    }

    public void TweenComplete()
    {
        isActive = false;
        // Parked off screen and disabled so a pool can find it through isActive.
        transform.position = new Vector3(-1000f, -1000f, 0f);
        gameObject.SetActive(false);
    }

    /*
	 * Sets the end position + color of the tween and plays it.
	 */
    public void Deploy(int score, Vector3 position, Color color, float duration)
    {
        gameObject.SetActive(true);
        tweenColor.duration = duration;
        tweenScale.duration = duration;
        tweenPosition.duration = duration;

        // The z is forced to 10 on every deploy.
        position.z = 10;
    
        label.text = score.ToString();

        // A wrong shot's score is told apart by its duration and shown centered.
        if (duration == PlayerControls.WRONG_SCORE_TIME)
        {
            position.y = 200;
            position.x = 0;
            transform.localPosition = position;
        }

        else
        {
            transform.position = position;
        }

        isActive = true;

        tweenColor.from = color;
        // Fades from the given colour to the same colour at zero alpha.
        color.a = 0;
        tweenColor.to = color;
        tweenColor.ResetToBeginning();
        tweenPosition.ResetToBeginning();
        tweenScale.ResetToBeginning();
        tweenColor.PlayForward();
        tweenPosition.PlayForward();
        tweenScale.PlayForward();
    }
}
