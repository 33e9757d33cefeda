// Stand-in for NGUI's UIDrawCall: only its Clipping enum, used by UIPanel.
public static class UIDrawCall
{
    public enum Clipping
    {
        None,
        SoftClip
    }
}
