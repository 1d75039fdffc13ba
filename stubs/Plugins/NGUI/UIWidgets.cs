// Stand-in for NGUI's drawing classes (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture,
// UIAtlas, UIPanel): nothing is drawn; each keeps the values the game sets and reads (text, sprite
// name, atlas, size, depth, color, alpha).
using System;
using UnityEngine;

/// <summary>NGUI's common base of widgets and panels; what a TweenAlpha drives.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	Color _color = Color.white;
	int _width = 100;
	int _height = 100;
	int _depth;

	public bool autoResizeBoxCollider;

	public Color color { get { return _color; } set { _color = value; } }
	public override float alpha { get { return _color.a; } set { _color.a = value; } }
	public int width { get { return _width; } set { _width = value; } }
	public int height { get { return _height; } set { _height = value; } }
	public int depth { get { return _depth; } set { _depth = value; } }

	public void SetDimensions(int w, int h)
	{
		_width = w;
		_height = h;
	}

	/// <summary>Sizes the widget to its art; there is no art here, so the size stays.</summary>
	public virtual void MakePixelPerfect() { }
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced }
	public enum Flip { Nothing, Horizontally }

	public Type type;
	public Flip flip;
	public float fillAmount = 1f;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
}

public class UISprite : UIBasicSprite
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public enum Effect { None, Outline }

	string _text = "";

	public string text { get { return _text; } set { _text = value ?? ""; } }
	public int fontSize = 16;
	public Effect effectStyle;
	public Color effectColor = Color.black;
}

/// <summary>A sprite sheet; sprites are only named here.</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
	float _alpha = 1f;

	public int depth;
	/// <summary>Moves against the panel's position as its scroll view scrolls.</summary>
	public Vector2 clipOffset;
	public override float alpha { get { return _alpha; } set { _alpha = Math.Clamp(value, 0f, 1f); } }
}
