// Stand-in for the colour-picker widget. There is no screen: it keeps its colour and layout, and
// a colour that the player picks reaches the receiver on the next draw.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
	public int sizeFull;
	public int sizeHidden;
	public Vector2 startPos;
	public int drawOrder;
	public bool useExternalDrawer = false;
	public GameObject receiver;
	public Color color;
	private bool asked = false;
	private bool picked = false;

	void OnGUI()
	{
		if (!useExternalDrawer)
		{
			_DrawGUI();
		}
	}

	public void _DrawGUI()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (!asked)
		{
			asked = true;
			receiver.SendMessage("OnGetColor", this);
		}
		if (picked)
		{
			picked = false;
			receiver.SendMessage("OnSetColor", color);
		}
	}

	public void NotifyColor(Color color)
	{
		this.color = color;
	}

	// The player picks a colour.
	public void Pick(Color color)
	{
		this.color = color;
		picked = true;
	}
}
