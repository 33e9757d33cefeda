using UnityEngine;

//manage firing of events with the different parameter types
public class OnClickAction : MonoBehaviour 
{
    //set this to true and add the boolData to true/false in inspector
    public GameEvent broadcastEvent;
    /// <summary>
    /// Each flag posts the same event through its own typed dispatcher, so one click can reach
    /// bool, int, float and string listeners.
    /// </summary>
    public bool sendBoolData = true;
    public bool boolData;
    public bool sendIntData;
    public int intData;
    public bool sendFloatData;
    public float floatData;
    public bool sendStringData;
    public string stringData = "none";

    //fire an event when clicked
    private void OnClick()
    {
        if (sendBoolData)
        {
            GameEventDispatcher<bool>.Post(boolData, broadcastEvent);
        }
        if (sendIntData)
        {
            GameEventDispatcher<int>.Post(intData, broadcastEvent);
        }
        if (sendFloatData)
        {
            GameEventDispatcher<float>.Post(floatData, broadcastEvent);
        }
        if (sendStringData)
        {
            GameEventDispatcher<string>.Post(stringData, broadcastEvent);
        }
    }
}
