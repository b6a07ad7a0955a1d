/*
 * Applies picked colors to the controller only while ads are off or a 30-second window opened by a
 * finished video lasts; otherwise it asks the ads controller for a video, with VideoFinished as
 * the callback.
 */
using UnityEngine;

public class PickerController : MonoBehaviour {
	public ColorPicker picker;
	public Controller controller;
	public bool canPickColor = false;
	private float timer = 0;
	public bool ads = true;

	// Use this for initialization
	void Start () {
		int prop = Screen.width/3;
		// On a 1080-pixel-wide screen, prop is 360 and the hidden size 144.
		picker.sizeHidden = (int)(prop/2.5f);
		picker.sizeFull = prop;
		picker.startPos = new Vector2(Screen.width-picker.sizeHidden-0.5f*picker.sizeHidden/3,9*picker.sizeHidden/3);
	}
	
	// Update is called once per frame
	void Update () {
		if (timer > 0) {
			timer -= Time.deltaTime;
			if(timer <= 0) {
				canPickColor = false;
			}
		}
	}

	public void ShowPicker() {
		picker.gameObject.SetActive(true);
	}

	public void HidePicker() {
		picker.gameObject.SetActive(false);
	}

	void OnSetColor(Color color)
	{
		if (canPickColor || !ads) {
			controller.Colorize(color);
		} else {
			AdsController.Instance().onVideoFinished = VideoFinished;
			AdsController.Instance().TryToShowVideoBanner();
		}
	}
	
	void OnGetColor(ColorPicker picker)
	{
		// Hands the controller's base color back to the picker that asked.
		picker.NotifyColor(controller.baseColor);
	}

	public void VideoFinished() {
		canPickColor = true;
		timer = 30;
	}
}
