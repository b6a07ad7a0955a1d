using UnityEngine;

/*
	Класс управляет отображением рекламных баннеров через определенный интервал времени
*/

public class Ader : MonoBehaviour 
{
	private float timer;
	private int counter;
	public float firstTime = 15.0f;
	public float adTime = 30.0f;

	// Use this for initialization
	void Start ()
	{
        timer = firstTime;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(timer <= 0.0f)
		{
			counter++;
			// Every third interval tries a rewarded video and the other two try a mixed
			// interstitial, so counts 1, 2, 3 give mixed, mixed, video.
			if(counter % 3 == 0)
			{
                AdsController.Instance().TryToShowVideoBanner();
            }
			else
			{
                AdsController.Instance().TryToShowMixedBanner();
            }
			timer = adTime;
		}
		else 
		{
			timer -= Time.deltaTime;
		}
	}
}
