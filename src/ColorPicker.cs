using UnityEngine;

/// <summary>
/// Holds the colour that VoxelBuilder paints with.
/// </summary>
public class ColorPicker : MonoBehaviour
{
    public Color SelectedColor = Color.white;
}
