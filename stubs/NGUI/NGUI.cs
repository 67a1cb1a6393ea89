// Stand-in for NGUI's widgets: the values the game sets on labels, sprites, textures and inputs, and the wrapped scroll list.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIScrollView : MonoBehaviour
{
}

// Calls UpdateItem for each child at Start and whenever the host scrolls the list.
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	protected virtual void Start()
	{
		WrapContent();
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
	}

	public void WrapContent()
	{
		for (int i = 0; i < transform.childCount; i++) UpdateItem(transform.GetChild(i), i);
	}
}
