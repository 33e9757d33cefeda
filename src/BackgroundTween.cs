/*
 * Ping-pongs a sprite's colour between color1 and color2, and each frame scales the shown alpha by
 * the gun-flash alpha.
 */
using UnityEngine;

public class BackgroundTween : MonoBehaviour 
{
    public float duration;
    public Color color1;
    public Color color2;
    private Color currentColor;
    private SpriteRenderer spriteRef;
    private float t;
    private float rate;
    private Color targetColor;

	// Use this for initialization
	private void Start () 
    {
        spriteRef = GetComponent<SpriteRenderer>();
        rate = 1f / duration;
        t = 0;
        targetColor = color2;
        currentColor = spriteRef.color;
	}
	
	// Update is called once per frame
	private void Update () 
    {
        t += Time.deltaTime * rate;
        // The start point moves each frame and t keeps growing, so the colour eases toward the
        // target and lands on it exactly once t reaches 1, after about duration seconds.
        currentColor = Color.Lerp(currentColor, targetColor, t);
        Color c = currentColor;
        c.a *= GunFlashController.flashColor.a;
        spriteRef.color = c;

        if (currentColor == targetColor)
        {
            targetColor = targetColor == color1 ? color2 : color1;
            t = 0;
        }
	}
}
