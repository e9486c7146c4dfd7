// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite with its UIAtlas, UI2DSprite, UITexture): they keep what they are given.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Resizes the widget to its picture's own size; a widget without one keeps its size.
	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISpriteData
{
	public string name;
}

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		foreach (UISpriteData s in spriteList)
			if (s != null && s.name == name) return s;
		return null;
	}
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName;
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect()
	{
		Texture2D tex = mainTexture as Texture2D;
		if (tex != null)
		{
			width = tex.width;
			height = tex.height;
		}
	}
}
