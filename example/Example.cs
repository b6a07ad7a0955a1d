/*
 * BuildScene creates each object inactive, fills in its component's fields and only then activates
 * it, so Awake, which runs at activation, finds them set; the ads object comes first. Main runs
 * one frame before the first print, then passes each line to Run, which performs one command and
 * advances its frames. Show reads only active objects: enabled images, playing sources and the
 * ads' static on-screen fields. When a command throws, its message is printed and the snapshot
 * follows anyway.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

/*
	Does the engine's part: builds the scene, then plays the player from typed commands, one a
	line, runs a frame after each and prints what the screen and the speaker show.
*/

public class Example
{
	/// <summary>
	/// Seconds per frame, 1/30; wait divides by it to count frames.
	/// </summary>
	public const float Frame = 1f / 30f;

	public static void Main()
	{
		BuildScene();
		// Before the first print, this lets every behaviour run Start and answers anything queued
		// for the next frame.
		Engine.Frame(Frame);
		Console.WriteLine(Show());
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// A missing word or an unknown object name throws here; the rest of that command is
			// skipped and the loop goes on.
			try
			{
				Run(line);
			}
			catch (Exception e)
			{
				Console.WriteLine("Cannot do that: " + e.Message);
			}
			Console.WriteLine(Show());
		}
	}

	public static void BuildScene()
	{
		Screen.width = 1080;

		// The others call AdsController.Instance(), so it wakes first.
		GameObject ads = Inactive("AdsController");
		AdsController adsController = ads.AddComponent<AdsController>();
		adsController.topBannerUnitIdAndroid = "top-banner";
		adsController.largeBannerUnitIdAndroid = "large-interstitial";
		adsController.mixedBannerUnitIdAndroid = "mixed-interstitial";
		ads.SetActive(true);

		Inactive("Ader").AddComponent<Ader>().gameObject.SetActive(true);

		GameObject saber = Inactive("saber");
		Controller controller = saber.AddComponent<Controller>();
		controller.blade = NewImage("blade", null);
		controller.blade2 = NewImage("blade2", null);
		controller.hilts = Sprites("hilt", 6);
		controller.hilt = NewImage("hilt", controller.hilts[0]);
		controller.onClip = Sound(saber, "on");
		controller.offClip = Sound(saber, "off");
		controller.mainClip = Sound(saber, "hum");
		controller.clips = new AudioSource[] { Sound(saber, "swing1"), Sound(saber, "swing2"), Sound(saber, "swing3") };
		saber.SetActive(true);

		GameObject background = Inactive("background");
		BG bg = background.AddComponent<BG>();
		bg.plane = NewImage("plane", null);
		bg.plane2 = NewImage("plane2", null);
		bg.icon = NewImage("icon", null);
		bg.sprites = Sprites("picture", 3);
		background.SetActive(true);

		GameObject pickerObject = Inactive("picker");
		ColorPicker picker = pickerObject.AddComponent<ColorPicker>();
		GameObject pickers = Inactive("pickers");
		PickerController pickerController = pickers.AddComponent<PickerController>();
		picker.receiver = pickers;
		pickerController.picker = picker;
		pickerController.controller = controller;
		pickerObject.SetActive(true);
		pickers.SetActive(true);

		Inactive("pickerOrder").AddComponent<DrawGUIOrderColorPicker>().gameObject.SetActive(true);

		GameObject secret = Inactive("secret");
		AdsDisabler disabler = secret.AddComponent<AdsDisabler>();
		// Relative gaps between four taps: gaps of 0.2, 0.2 and 0.4 s match them, but equal gaps
		// of 0.5 s do not.
		disabler.intervals = new List<float>(new float[] { 1f, 1f, 2f });
		// The object is its own receiver; the command secret DisableAds sends that message by
		// hand.
		disabler.reciever = secret;
		disabler.method = "DisableAds";
		disabler.picker = pickerController;
		secret.SetActive(true);
	}

	private static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static Image NewImage(string name, Sprite sprite)
	{
		Image image = new GameObject(name).AddComponent<Image>();
		image.sprite = sprite;
		return image;
	}

	// Blank placeholder art with a name.
	private static Sprite[] Sprites(string name, int count)
	{
		Sprite[] sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
		{
			sprites[i] = new Sprite();
			sprites[i].name = name + i;
		}
		return sprites;
	}

	private static AudioSource Sound(GameObject go, string name)
	{
		AudioSource sound = go.AddComponent<AudioSource>();
		sound.name = name;
		return sound;
	}

	// Plays one command, then its frames.
	public static void Run(string line)
	{
		string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		if (words.Length == 0)
		{
			// An empty line only runs a frame.
		}
		else if (words[0] == "tap")
		{
			// The first component of the named active object that handles a press receives it.
			GameObject.Find(words[1]).GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
		}
		else if (words[0] == "tilt")
		{
			Input.acceleration = new Vector3(Number(words[1]), Number(words[2]), Number(words[3]));
		}
		else if (words[0] == "pick")
		{
			// Only stores the colour; the picker hands it on at its next draw, which the frame
			// after this command runs.
			GameObject.Find("picker").GetComponent<ColorPicker>().Pick(new Color(Number(words[1]), Number(words[2]), Number(words[3])));
		}
		else if (words[0] == "ad" && words[1] == "close")
		{
			// Tested before the general ad case; with no interstitial on screen, Close throws.
			InterstitialAd.onScreen.Close();
		}
		else if (words[0] == "ad")
		{
			// Any word but finish counts as a skip.
			UnityAdsHelper.End(words[1] == "finish");
		}
		else if (words[0] == "wait")
		{
			// Rounded to whole frames: wait 14.9 runs 447, wait 0.2 runs 6, and wait 0 runs none.
			frames = (int)Math.Round(Number(words[1]) / Frame);
		}
		else
		{
			// The line reads object method [number]: saber SetHilt 5 sends 5f, which Engine.Call
			// converts to the method's parameter type; further words are ignored.
			object value = null;
			if (words.Length > 2)
			{
				value = Number(words[2]);
			}
			GameObject.Find(words[0]).SendMessage(words[1], value);
		}
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame(Frame);
		}
	}

	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	// What the screen and the speaker show.
	public static string Show()
	{
		string screen = "screen:";
		foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
		{
			WebCamTexture camera = image.material.mainTexture as WebCamTexture;
			if (image.enabled)
			{
				string picture = image.sprite != null ? image.sprite.name : "";
				if (camera != null && camera.isPlaying)
				{
					picture += "camera";
				}
				screen += " " + image.name + "[" + picture + "] " + image.color;
			}
		}
		foreach (ColorPicker picker in UnityEngine.Object.FindObjectsOfType<ColorPicker>())
		{
			screen += " picker " + picker.color;
		}
		string sound = "sound:";
		foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
		{
			if (source.isPlaying)
			{
				sound += " " + source.name + "@" + source.pitch.ToString("F2", CultureInfo.InvariantCulture);
			}
		}
		string ad = "ad:";
		if (BannerView.onScreen != null)
		{
			ad += " banner at " + BannerView.onScreen.position;
		}
		if (InterstitialAd.onScreen != null)
		{
			ad += " interstitial " + InterstitialAd.onScreen.unitId;
		}
		if (UnityAdsHelper.playing != null)
		{
			ad += " video " + UnityAdsHelper.playing;
		}
		return screen + "\n" + sound + "\n" + ad;
	}
}
