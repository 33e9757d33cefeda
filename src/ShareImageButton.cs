/*
 * Builds and shares a score image. On click, if the round's screenshot file exists, a loading
 * dialog is shown and CreateScreenshot runs 0.1 s later. It loads the screenshot and blends onto
 * it the general overlay, the overlay for the mode last announced by ModeSelected, and the current
 * rank texture. It then writes the result to share.png in persistent storage and opens the native
 * Android share sheet with a text naming the score and mode. Without the screenshot file, an error
 * alert is shown instead.
 */
using UnityEngine;
using System.IO;

public class ShareImageButton : MonoBehaviour 
{
    public RankManager rankManager;
    public Texture2D overlay;
    public ProgressDialog progressDialog;
    private GameMode mode;
    private static string ShareLocation { get { return Application.persistentDataPath + "/share.png"; } }
    public Texture2D easyOverlay;
    public Texture2D hardOverlay;
    public Texture2D insaneOverlay;
    public Texture2D godlikeOverlay;

    private void Awake()
    {
        GameEventDispatcher<GameMode>.AddReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    private void OnDestroy()
    {
        GameEventDispatcher<GameMode>.RemoveReceiver(new GameEventListener<GameMode>(ModeListener));
    }

    private void ModeListener(GameMode data, GameEvent gameEvent)
    {
        if (gameEvent == GameEvent.ModeSelected)
            mode = data;
    }

    private Texture2D GetModeOverlay()
    {
        switch (mode)
        {
            case GameMode.Easy: return easyOverlay;
            case GameMode.Hard: return hardOverlay;
            case GameMode.Insane: return insaneOverlay;
            case GameMode.Godlike: return godlikeOverlay;
            default: return easyOverlay;
        }
    }

    private void CreateScreenshot()
    {
        // The composited image goes to its own file, so sharing twice composites the round's
        // screenshot once.
        Texture2D background = LoadPNG(PlayerControls.screenshotLocation);
        CombineTextures(background, overlay, GetModeOverlay(), rankManager.GetRankTexture());
        byte[] bytes = background.EncodeToPNG();
        // The decoded texture is destroyed once encoded; only its bytes are written.
        Destroy(background);
        File.WriteAllBytes(ShareLocation, bytes);
        DismissLoadingDialog();
        ShareScreenshot();
    }

    private void OnClick()
    {
        if (File.Exists(PlayerControls.screenshotLocation))
        {
            ShowLoadingDialog("Sharing", string.Empty);
            // Invoke runs CreateScreenshot by name 0.1 s later in scaled time, after the dialog
            // has been shown.
            Invoke("CreateScreenshot", 0.1f);
        }
        else
        {
            ShowAlert("Error", "Screenshot failed", "OK");
        }
    }

    public static Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;
        
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            // LoadImage replaces the 2x2 size with the image's own dimensions; a missing file
            // returns null instead.
            tex = new Texture2D(2, 2);
            tex.LoadImage(fileData);
        }
        
        return tex;
    }

    /*
     * Textures need to be readable to use SetPixel/GetPixel
     */
    private void CombineTextures(Texture2D background, Texture2D overlay, Texture2D modeTexture, Texture2D rankTexture)
    {
        // Combine the overlay
        for (int y = 0; y < overlay.height; y++)
        {
            for (int x = 0; x < overlay.width; x++)
            {
                // Right and bottom aligned: e.g. on a 1280-wide background, a 300-wide overlay
                // lands at x 980 to 1279.
                int desX = background.width - overlay.width + x; // right align x
                int desY = y; // bottom align y
                Color srcColor = overlay.GetPixel(x, y);
                Color desColor = background.GetPixel(desX, desY);
                // Lerp by the source alpha is alpha-over blending: alpha 0 keeps the screenshot
                // pixel, 1 replaces it, and 0.5 mixes them equally.
                Color resultColor = Color.Lerp(desColor, srcColor, srcColor.a);
                background.SetPixel(desX, desY, resultColor);
            }
        }

        // Combine the mode text
        for (int y = 0; y < modeTexture.height; y++)
        {
            for (int x = 0; x < modeTexture.width; x++)
            {
                // Bottom-left corner, written after the overlay, so it is blended on top wherever
                // the two overlap.
                int desX = x; // left align x
                int desY = y; // bottom align y
                Color srcColor = modeTexture.GetPixel(x, y);
                Color desColor = background.GetPixel(desX, desY);
                Color resultColor = Color.Lerp(desColor, srcColor, srcColor.a);
                background.SetPixel(desX, desY, resultColor);
            }
        }

        // Combine the rank text
        if (rankTexture != null)
        {
            for (int y = 0; y < rankTexture.height; y++)
            {
                for (int x = 0; x < rankTexture.width; x++)
                {
                    int desX = x;
                    // Top-left: e.g. a 720-high background and a 100-high rank texture put its
                    // rows at y 620 to 719, since texture y counts up from the bottom.
                    int desY = background.height - rankTexture.height + y; // top align y
                    Color srcColor = rankTexture.GetPixel(x, y);
                    Color desColor = background.GetPixel(desX, desY);
                    Color resultColor = Color.Lerp(desColor, srcColor, srcColor.a);
                    background.SetPixel(desX, desY, resultColor);
                }
            }
        }
        // Apply commits the SetPixel edits once, after all three passes rather than per pixel.
        background.Apply();
    }

    private void ShareScreenshot()
    {
        // The file shared is ShareLocation, the composited image, not the raw screenshot.
        EtceteraAndroid.shareWithNativeShareIntent("I scored " + PlayerControls.score + " in " + mode.ToString() + "! \nDownload #SuperMuzzleFlash Today! http://www.muzzlegames.example/games/super-muzzle-flash/super-muzzle-flash-redirect/", string.Empty, "Share Score", ShareLocation);
    }

    private void ShowLoadingDialog(string title, string message)
    {
        progressDialog.Show(title);
    }

    private void DismissLoadingDialog()
    {
        progressDialog.Hide();
    }

    private void ShowAlert(string title, string message, string button)
    {
        EtceteraAndroid.showAlert(title, message, button);
    }
}
