/*
 * Shows either the live webcam feed or one of the preset sprites as the background. The choice is
 * stored under the bg key, and an index outside the sprite array selects the camera. SetBG
 * switches between the two and stops or starts the camera to match. Every switch can also request
 * a video ad, at most once per 40 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class BG : MonoBehaviour 
{
	WebCamTexture mCamera;
	public Image plane;
	public Image plane2;
	public Image icon;

	public Sprite[] sprites;
	private int currBG = -1;

	private float adsTimer = 0f;

	// Use this for initialization
	void Start () 
	{
		// The default of 0 makes the first sprite the background on first run, when any sprites
		// exist.
		currBG = PlayerPrefs.GetInt("bg", 0);

		mCamera = new WebCamTexture();
		icon.material.mainTexture = mCamera;
		plane.material.mainTexture = mCamera;

		if(currBG >= 0 && currBG < sprites.Length)
		{
			// отображаем фотку
			plane2.enabled = true;
			plane2.sprite = sprites[currBG];
			plane.enabled = false;
		}
		else
		{
			// вначале камера
			plane.enabled = true;
			plane2.enabled = false;
			mCamera.Play(); 
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(adsTimer > 0f)
		{
			adsTimer -= Time.deltaTime;
		}
	}

	public void SetBG(int bg)
	{
		if(bg == currBG)
		{
			return;
		}

		currBG = bg;
		PlayerPrefs.SetInt("bg", currBG);

		if(currBG >= 0 && currBG < sprites.Length)
		{
			// отображаем фотку
			plane2.enabled = true;
			plane2.sprite = sprites[currBG];
			plane.enabled = false;
			// The camera is stopped only when switching, because Start never plays it when a photo
			// is chosen.
			mCamera.Stop();
		}
		else
		{
			// вначале камера
			plane.enabled = true;
			plane2.enabled = false;
			mCamera.Play(); 
		}

		// The cooldown counts down in Update. A switch inside the 40 s window still changes the
		// background but shows no ad.
		if(adsTimer <= 0f)
		{
			AdsController.Instance().TryToShowVideoBanner();
			adsTimer = 40f;
		}
	}

	public void Show()
	{
		if(mCamera == null)
		{
			return;
		}

		// Reattaches the camera texture to the icon material and starts the camera, whichever
		// background is active.
		icon.material.mainTexture = mCamera;
		mCamera.Play();
	}
}
