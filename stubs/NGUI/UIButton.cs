// Stand-in for NGUI's UIButton: state sprite names shown on the UISprite of its object, a default colour,
// and the click handlers called on the OnClick message.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public Color defaultColor = Color.white;
    public List<Action> onClick = new List<Action>();

    private string normal;

    public string normalSprite
    {
        get { return normal; }
        set
        {
            normal = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.spriteName = value;
            }
        }
    }

    public void UpdateColor(bool instant)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
        {
            widget.color = defaultColor;
        }
    }

    private void OnClick()
    {
        foreach (Action handler in onClick.ToArray())
        {
            handler();
        }
    }
}
