/*
 * While isActive is set, each frame copies the shared gun-flash colour's alpha into the ambient
 * light's red, green and blue, so scene brightness follows the flash.
 */
using UnityEngine;

public class AmbientLightFlash : MonoBehaviour 
{
    public bool isActive;

    private void Update()
    {
        if (isActive)
        {
            if (RenderSettings.ambientLight.r != GunFlashController.flashColor.a)
            {
                Color c = RenderSettings.ambientLight;
                c.r = GunFlashController.flashColor.a;
                c.g = GunFlashController.flashColor.a;
                c.b = GunFlashController.flashColor.a;
                RenderSettings.ambientLight = c;
            }
        }
    }
}
