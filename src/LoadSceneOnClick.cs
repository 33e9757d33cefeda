// C# - LoadSceneOnClick.cs
using UnityEngine;

/// <summary>
/// Loads sceneName by name, so the scene must be in the build settings.
/// </summary>
public class LoadSceneOnClick : MonoBehaviour
{
    public string sceneName;

    /// Loads the level when the mouse is clicked.
    public void OnClick()
    {
        Application.LoadLevel(sceneName);
    }
}
