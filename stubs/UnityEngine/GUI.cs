// Stand-in for UnityEngine.GUI (immediate mode): a button is pressed when a touch begins inside its
// rect; GUI rects run from the top left, y downward.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            Engine.Buttons.Add(new System.Collections.Generic.KeyValuePair<Rect, string>(position, text));
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Vector2 point = new Vector2(touch.position.x, Screen.height - touch.position.y);
                if (touch.phase == TouchPhase.Began && position.Contains(point))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// There is no keyboard, so the text comes back as it was.
        /// </summary>
        public static string TextField(Rect position, string text)
        {
            return text;
        }
    }
}
