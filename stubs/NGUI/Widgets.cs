// Stand-in for the NGUI interface kit's widgets and buttons: what the game's scripts set and read.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

/// <summary>
/// A disabled button takes no press.
/// </summary>
public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}
