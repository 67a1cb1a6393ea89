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

// Calls UpdateItem for each child at Start; a scroll drags the list up by one row.
public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	protected virtual void Start()
	{
		for (int i = 0; i < transform.childCount; i++) UpdateItem(transform.GetChild(i), i);
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
	}

	// The row that leaves the top moves below the last row; nothing moves while the scroll view above is disabled.
	public void WrapContent()
	{
		UIScrollView scrollView = transform.parent == null ? null : transform.parent.GetComponent<UIScrollView>();
		if (transform.childCount == 0 || (scrollView != null && !scrollView.enabled)) return;
		int top = 0;
		for (int i = 1; i < transform.childCount; i++) {
			if (transform.GetChild(i).localPosition.y > transform.GetChild(top).localPosition.y) top = i;
		}
		Transform item = transform.GetChild(top);
		item.localPosition -= new Vector3(0, transform.childCount * itemSize, 0);
		UpdateItem(item, top);
	}
}
