/*
 * Collects color pickers, from the scene or the inspector array, and sorts them by drawOrder from
 * high to low. It marks each one for external drawing and then draws them all from its own OnGUI.
 * Because IMGUI paints later calls over earlier ones, pickers with a lower drawOrder appear on
 * top.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public class DrawGUIOrderColorPicker : MonoBehaviour
{
	public ColorPicker[] colorPickers;
	private List<ColorPicker> mColorPickerList;


    public bool loadFromScene = true;

	void Start ()
	{
        if (loadFromScene)
        {
            colorPickers = FindObjectsOfType<ColorPicker>();
        }

		mColorPickerList = new List<ColorPicker>();

		mColorPickerList.AddRange( colorPickers );

		mColorPickerList = ( from item in mColorPickerList
		                   orderby item.drawOrder
		                   select item ).ToList();

		mColorPickerList.Reverse();

		// Writes the sorted order back into the public array.
		mColorPickerList.CopyTo( colorPickers );

		foreach ( ColorPicker item in mColorPickerList )
		{
			item.useExternalDrawer = true;
		}
	}

	void OnGUI()
	{
		foreach ( ColorPicker picker in mColorPickerList )
		{
			picker._DrawGUI();
		}
	}
}
