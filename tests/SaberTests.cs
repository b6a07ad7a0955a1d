/*
 * Each test builds the Example scene with Scene.Start, drives it with messages and command lines,
 * and reads the images, audio sources and picker it holds. Scene.Restart checks what was saved,
 * and UnityAdsHelper.playing shows whether a rewarded video started. Tests that count videos
 * switch Ader off, so only their own calls can start one.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class SaberTests
{
	static readonly Color Green = new Color(0f, 1f, 0f);
	static readonly Color Red = new Color(1f, 0f, 0f);

	// The swing clip that plays, or null; stops them for the next look.
	static AudioSource Swing(Controller controller)
	{
		// If several clips play, the last in array order is returned; stopping them all means the
		// next call sees only new swings.
		AudioSource playing = null;
		foreach (AudioSource clip in controller.clips)
		{
			if (clip.isPlaying)
			{
				playing = clip;
			}
			clip.Stop();
		}
		return playing;
	}

	[Fact]
	public void OnShowsTheBladeAFrameLaterAndOffHidesIt()
	{
		Scene.Start();
		Controller controller = Scene.Get<Controller>("saber");
		// Sent without a frame: the sounds start at once and the hum 0.6 s late, but the blade
		// appears only after a frame.
		GameObject.Find("saber").SendMessage("On", null);
		Assert.True(controller.onClip.isPlaying);
		Assert.True(controller.mainClip.isPlaying);
		Assert.Equal(0.6f, controller.mainClip.delay);
		Assert.False(controller.blade.gameObject.activeSelf);
		Engine.Frame(Example.Frame);
		Assert.True(controller.blade.gameObject.activeSelf);

		Scene.Run("saber On");
		Assert.True(controller.offClip.isPlaying);
		Assert.False(controller.blade.gameObject.activeSelf);
		Assert.False(controller.blade2.gameObject.activeSelf);
		Assert.False(controller.mainClip.isPlaying);
	}

	[Fact]
	public void FastMotionSwingsAtMostEachFifthOfASecondWhileOn()
	{
		Scene.Start();
		Controller controller = Scene.Get<Controller>("saber");
		Scene.Run("tilt 2 0 0", "tilt 0 0 0");
		Assert.Null(Swing(controller));

		// Going from 0 to 0.5 gives 0.25 in 1/30 s, or 7.5 by the formula below, and plays no
		// swing.
		Scene.Run("saber On", "tilt 0.5 0 0");
		Assert.Null(Swing(controller));

		// (2.5 - 0.5)^2 = 4 in 1/30 s gives 120, pitch 1 + 0.05 * 120 / 500.
		Scene.Run("tilt 2.5 0 0");
		// The swing and the hum share that pitch, and the blade stays green at full alpha.
		Assert.Equal(1.012f, Swing(controller).pitch, 3);
		Assert.Equal(1.012f, controller.mainClip.pitch, 3);
		Assert.InRange(controller.blade.color.g, 0.8f, 1.2f);
		Assert.Equal(0f, controller.blade.color.r);
		Assert.Equal(1f, controller.blade.color.a);

		// The same change back, less than 0.2 s after the last swing, plays none; 0.2 s later it
		// does.
		Scene.Run("tilt 0.5 0 0");
		Assert.Null(Swing(controller));
		Scene.Run("wait 0.2", "tilt 2.5 0 0");
		Assert.NotNull(Swing(controller));
	}

	[Fact]
	public void ColourIsSavedAndRestoredAndGreenAtFirst()
	{
		Scene.Start();
		Controller controller = Scene.Get<Controller>("saber");
		Assert.Equal(Green, controller.baseColor);
		// A Color is passed as is, since it already has the parameter's type.
		GameObject.Find("saber").SendMessage("Colorize", Red);
		Assert.Equal(Red, controller.blade.color);
		Assert.Equal(Red, controller.blade2.color);

		Scene.Restart();
		Assert.Equal(Red, Scene.Get<Controller>("saber").baseColor);
	}

	[Fact]
	public void HiltChangesSavesAndTriesAVideoAtMostEachFortySeconds()
	{
		Scene.Start();
		GameObject.Find("Ader").SetActive(false);
		Controller controller = Scene.Get<Controller>("saber");
		// Hilt 5 shows the second blade and starts a video; hilt 2, soon after, hides that blade
		// and starts none.
		Scene.Run("saber On", "saber SetHilt 5");
		Assert.Same(controller.hilts[5], controller.hilt.sprite);
		Assert.True(controller.blade2.gameObject.activeSelf);
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);

		Scene.Run("ad skip", "saber SetHilt 2");
		Assert.False(controller.blade2.gameObject.activeSelf);
		Assert.Null(UnityAdsHelper.playing);

		// Index 9 is outside the six hilts: the hilt stays 2 and no video starts even after 40 s,
		// while hilt 3 then starts one.
		Scene.Run("saber SetHilt 9", "wait 40", "saber SetHilt 9");
		Assert.Same(controller.hilts[2], controller.hilt.sprite);
		Assert.Null(UnityAdsHelper.playing);
		Scene.Run("saber SetHilt 3");
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);

		Scene.Restart();
		controller = Scene.Get<Controller>("saber");
		Assert.Same(controller.hilts[3], controller.hilt.sprite);
	}

	[Fact]
	public void BackgroundIsAPictureOrTheCameraSavedAndRestored()
	{
		Scene.Start();
		GameObject.Find("Ader").SetActive(false);
		BG bg = Scene.Get<BG>("background");
		WebCamTexture camera = (WebCamTexture)bg.plane.material.mainTexture;
		Assert.Same(bg.sprites[0], bg.plane2.sprite);

		// -1 picks the camera: plane shows it and plane2 is hidden.
		Scene.Run("background SetBG -1");
		Assert.True(bg.plane.enabled);
		Assert.False(bg.plane2.enabled);
		Assert.True(camera.isPlaying);
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);

		Scene.Run("ad skip", "background SetBG 1");
		Assert.True(bg.plane2.enabled);
		Assert.False(bg.plane.enabled);
		Assert.Same(bg.sprites[1], bg.plane2.sprite);
		Assert.False(camera.isPlaying);
		Assert.Null(UnityAdsHelper.playing);

		// Picking the current picture again starts no video, but another picture does.
		Scene.Run("wait 40", "background SetBG 1");
		Assert.Null(UnityAdsHelper.playing);
		Scene.Run("background SetBG 2");
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);

		Scene.Restart();
		bg = Scene.Get<BG>("background");
		Assert.Same(bg.sprites[2], bg.plane2.sprite);
		Scene.Run("background Show");
		Assert.True(((WebCamTexture)bg.icon.material.mainTexture).isPlaying);
	}

	[Fact]
	public void PickedColourNeedsAFinishedVideoUnlessAdsAreOff()
	{
		Scene.Start();
		GameObject.Find("Ader").SetActive(false);
		ColorPicker picker = Scene.Get<ColorPicker>("picker");
		Controller controller = Scene.Get<Controller>("saber");
		// Layout for the 1080-pixel width that BuildScene sets.
		Assert.Equal(360, picker.sizeFull);
		Assert.Equal(144, picker.sizeHidden);
		Assert.Equal(new Vector2(912f, 432f), picker.startPos);
		Assert.Equal(Green, picker.color);

		Scene.Run("pickers HidePicker");
		Assert.False(picker.gameObject.activeSelf);
		// With ads on, a pick starts a video instead; a skip leaves the colour, a finish lets the
		// next pick through, and 30 s later a pick is held back again.
		Scene.Run("pickers ShowPicker", "pick 1 0 0");
		Assert.Equal("rewardedVideoZone", UnityAdsHelper.playing);
		Scene.Run("ad skip", "pick 1 0 0");
		Assert.Equal(Green, controller.baseColor);

		Scene.Run("ad finish", "pick 1 0 0");
		Assert.Equal(Red, controller.baseColor);
		Scene.Run("wait 30", "pick 0 0 1");
		Assert.Equal(Red, controller.baseColor);

		Scene.Run("ad skip", "secret DisableAds", "pick 0 0 1");
		Assert.Equal(new Color(0f, 0f, 1f), controller.baseColor);
	}

	[Fact]
	public void PickersAreDrawnHighestOrderFirst()
	{
		// The scene is built by hand so the extra pickers exist before the first frame.
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Example.BuildScene();
		for (int order = 1; order <= 2; order++)
		{
			ColorPicker other = new GameObject("picker" + order).AddComponent<ColorPicker>();
			other.drawOrder = order;
			other.receiver = GameObject.Find("pickers");
		}
		Engine.Frame(Example.Frame);
		DrawGUIOrderColorPicker drawer = Scene.Get<DrawGUIOrderColorPicker>("pickerOrder");
		// With the scene's own picker at order 0, the list runs 2, 1, 0, and every picker is drawn
		// externally.
		Assert.Equal(new int[] { 2, 1, 0 }, System.Array.ConvertAll(drawer.colorPickers, delegate(ColorPicker p) { return p.drawOrder; }));
		foreach (ColorPicker picker in drawer.colorPickers)
		{
			Assert.True(picker.useExternalDrawer);
		}
	}
}
