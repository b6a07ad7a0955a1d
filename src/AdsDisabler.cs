/*
 * Watches for a secret tap rhythm on its UI element and, when it matches, sends a message to a
 * receiving object, which is normally expected to reach DisableAds. Start scales the expected gaps
 * to fractions that sum to 1. Each pointer-down adds its time to a sliding window of
 * intervals.Count + 1 taps, and every OnGUI pass compares the window's scaled gaps with the
 * pattern, so matching depends on rhythm and not on tempo. A stored adsdisabled flag also turns
 * ads off at startup.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

using GoogleMobileAds.Api;

/*
	Класс для определения секретного кода отключения рекламы
*/

public class AdsDisabler : MonoBehaviour, IPointerDownHandler 
{
	public List<float> intervals;
	public GameObject reciever;
	public string method;
    public PickerController picker;

	private List<PointerEventData> touches = new List<PointerEventData>();
	public List<float> touchTimes = new List<float>();
		
	// Use this for initialization
	void Start () 
	{
		// For example, intervals {1, 1, 2} become {0.25, 0.25, 0.5}.
		if(intervals.Count > 0)
		{
			// нормализуем массив
			float sum = 0.0f;
			for(int i = 0; i < intervals.Count; i++)
			{
				sum += intervals[i];
			}
			for(int i = 0; i < intervals.Count; i++)
			{
				intervals[i] /= sum;
			}
		}
        if(PlayerPrefs.GetInt("adsdisabled", 0) == 1)
        {
            // disable banner ads
            AdsController.Instance().Disable();
            picker.ads = false;
        }
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Test()
	{
		if(touches.Count >= intervals.Count + 1)
		{
			// сравнивем интервалы
			List<float> deltaTimes = new List<float>();
			// Taps at 0, 0.5, 1.0 and 2.0 s give gaps 0.5, 0.5 and 1.0. Dividing by their sum of 2
			// gives 0.25, 0.25 and 0.5, an exact match with error 0.
			for(int i = 0; i < touchTimes.Count - 1; i++)
			{
				deltaTimes.Add(touchTimes[i + 1] - touchTimes[i]);
			}

			// нормализуем массив
			float sum = 0.0f;
			for(int i = 0; i < intervals.Count; i++)
			{
				sum += deltaTimes[i];
			}

            float error = 0.0f;
			for(int i = 0; i < intervals.Count; i++)
			{
				deltaTimes[i] /= sum;
                error += Mathf.Abs(deltaTimes[i] - intervals[i]);
			}

            if(error < 0.12f)
            {
                // Clearing the window first stops the same taps from matching again on the next
                // OnGUI pass, which can run several times per frame.
                touches.Clear();
                touchTimes.Clear();
            }

			// допускаем суммарную погрешность 0.12
			if(error < 0.12f && reciever != null)
			{
				reciever.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void OnGUI()
	{
		Test();
	}

	public void DisableAds()
	{
        PlayerPrefs.SetInt("adsdisabled", 1);
		AdsController.Instance().Disable();
        picker.ads = false;
    }

	#region IPointerDownHandler implementation

	public void OnPointerDown(PointerEventData data)
	{
		// Keeps only the newest intervals.Count + 1 taps, dropping the oldest tap and its time
		// together so both lists stay aligned.
		if(touches.Count >= intervals.Count + 1)
		{
			touches.RemoveAt(0);
			touchTimes.RemoveAt(0);
		}
		touches.Add(data);
		touchTimes.Add(Time.realtimeSinceStartup);
	}
	#endregion


}
