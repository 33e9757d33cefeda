/*
 * Registers for int events and starts its label fully transparent. The listener is empty, so
 * nothing in this component makes the label visible.
 */
using UnityEngine;

public class ComboCount : MonoBehaviour
{

    UILabel label;

    GameMode mode;

    // Use this for initialization
    void Start()
    {
        label = GetComponent<UILabel>();
        GameEventDispatcher<int>.AddReceiver(new GameEventListener<int>(IntegerListener));
        label.alpha = 0;
    }

    void OnDestroy()
    {
        GameEventDispatcher<int>.RemoveReceiver(new GameEventListener<int>(IntegerListener));
    }

    void IntegerListener(int data, GameEvent context)
    {
    }
}
