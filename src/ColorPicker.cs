using UnityEngine;

/// <summary>
/// Holds the colour that VoxelBuilder paints with. Draws a button for each colour of the palette,
/// one under the other from firstButtonPos; a tap on one picks its colour.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public Color SelectedColor = Color.white;
    public Color[] colors;
    public string[] colorNames;
    public Rect firstButtonPos;

    void OnGUI()
    {
        Rect pos = firstButtonPos;
        for (int i = 0; i < colors.Length; i++)
        {
            if (GUI.Button(pos, colorNames[i]))
                SelectedColor = colors[i];
            pos.y += pos.height;
        }
    }
}
