/*
 * Drives a toggled blade. It plays on and off sounds and a hum, detects swings from accelerometer
 * change, plays a random swing clip, and raises pitch with swing speed. While the blade is on, its
 * color flickers around a base color. The blade color and hilt choice are saved to PlayerPrefs and
 * restored in Start. Changing the hilt can request a video ad, at most once per 40 seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Controller : MonoBehaviour 
{
	private float timer = 0.0f;
	public AudioSource[] clips;
	private AudioSource currentClip;

	public AudioSource onClip;
	public AudioSource offClip;
	public AudioSource mainClip;

	private Vector3 prev;
	private bool on = false;
	
	public Image blade;
	public Image blade2;
	public Color baseColor;
    public Image hilt;
	public Sprite[] hilts;
	private int currHilt = 0;

	private float adsTimer = 0;

	private float brightness = 1.0f;

	// Use this for initialization
	void Start ()
	{
		blade.gameObject.SetActive(false);
		blade2.gameObject.SetActive(false);
		prev = Input.acceleration;

		// base color from setting
		float r = PlayerPrefs.GetFloat("colorR", 0f);
		float g = PlayerPrefs.GetFloat("colorG", 1f);
		float b = PlayerPrefs.GetFloat("colorB", 0f);
		baseColor = new Color(r, g, b);

		// hilts
		int hiltcolor = PlayerPrefs.GetInt("hilt", -1);
		if(hiltcolor >= 0 && hiltcolor < hilts.Length)
		{
			hilt.sprite = hilts[hiltcolor];
		}
		// The default of -1 keeps the inspector sprite and still lets a later SetHilt(0) go
		// through.
		currHilt = hiltcolor;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(adsTimer > 0f)
		{
			adsTimer -= Time.deltaTime;
		}
		
		if(on)
		{
			// A change of length 1 in acceleration over a 1/60 s frame gives 1 / (1/60) = 60,
			// above the swing threshold of 30. A change of length 0.5 gives 15, which does not
			// count as a swing.
			float velocity = (Input.acceleration - prev).sqrMagnitude / Time.deltaTime;
			prev = Input.acceleration;

			if(timer <= 0 && velocity > 30f)
			{
				if(clips.Length > 0)
				{
					currentClip = clips[Random.Range(0, clips.Length)];
					currentClip.Play();
				}
				// Swing clips start at most once every 0.2 s.
				timer = 0.2f;
			}

			if(timer > 0) 
			{
				timer -= Time.deltaTime;
			}

			if(currentClip != null)
			{
				// The pitch rises 0.05 for each 500 of speed, so a speed of 500 gives a pitch of
				// 1.05.
				currentClip.pitch = 1.0f + 0.05f * velocity / 500f;
			}

			if(mainClip != null)
			{
				mainClip.pitch = 1.0f + 0.05f * velocity / 500f;
			}

			// A random walk clamped between 0.8 and 1.2 makes the blade flicker. Alpha is reset to
			// 1 because scaling the whole color also scales alpha.
			brightness += Random.Range(-0.04f, 0.04f);
			if(brightness < 0.8f)
			{
				brightness = 0.8f;
			}
			if(brightness > 1.2f)
			{
				brightness = 1.2f;
			}
			Color color = baseColor * brightness;
			color.a = 1.0f;
			blade.color = color;
			blade2.color = color;
		}
	}

	public void On()
	{
		if(on)
		{
			on = false;
			StartCoroutine(OffCoroutine());
		}
		else 
		{
            onClip.Play();
            // Motion while off is no swing.
            prev = Input.acceleration;

            // The hum starts 0.6 s after the ignition sound. The blade itself appears one frame
            // later through OnCoroutine.
            mainClip.PlayDelayed(0.6f);
            StartCoroutine(OnCoroutine());
			on = true;
		}
	}

	public void Colorize(Color c)
	{
		blade.color = c;
		blade2.color = c;
		baseColor = c;

		// Only RGB is stored. With no saved values, the blade is pure green (0, 1, 0).
		PlayerPrefs.SetFloat("colorR", c.r);
		PlayerPrefs.SetFloat("colorG", c.g);
		PlayerPrefs.SetFloat("colorB", c.b);
	}

	public void SetHilt(int h)
	{
		if(h == currHilt)
		{
			return;
		}
		currHilt = h;

		// An out-of-range index still updates currHilt and can trigger an ad, but it changes no
		// sprite and saves nothing.
		if (h >= 0 && h < hilts.Length)
		{
			hilt.sprite = hilts[h];
			PlayerPrefs.SetInt("hilt", h);

            // Hilt 5 is the only one that uses the second blade, which is shown only when the main
            // blade is already active.
            if(currHilt != 5)
            {
                blade2.gameObject.SetActive(false);
            }
            else
            {
                blade2.gameObject.SetActive(blade.gameObject.activeSelf);
            }
        }

		if(adsTimer <= 0f)
		{
			AdsController.Instance().TryToShowVideoBanner();
			adsTimer = 40f;
		}
	}

	public IEnumerator OnCoroutine()
	{
		yield return null;
		blade.gameObject.SetActive(true);
        if (currHilt == 5)
        {
            blade2.gameObject.SetActive(true);
        }
    }

	public IEnumerator OffCoroutine()
	{
        yield return null;
        offClip.Play();
        blade.gameObject.SetActive(false);
        blade2.gameObject.SetActive(false);
        mainClip.Stop();
	}
}
