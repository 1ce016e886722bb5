/*
 * Measures frames per second averaged over each updateInterval and writes it to a Text label on
 * the same object when one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSCounter : MonoBehaviour
{
	public float updateInterval = 0.5f;

	private Text myLabel;

	private float accum = 0;
	private int frames = 0;
	private float timeleft;

	private float fps;
	public float FPS
	{
		get { return fps; }
	}

	// Use this for initialization
	void Awake ()
	{
		myLabel = GetComponent<Text>();
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeleft -= Time.deltaTime;

		// A zero frame time is replaced by a tiny divisor so the sum stays finite.
		if(Time.deltaTime == 0) accum += Time.timeScale / 0.00001f;
		else accum += Time.timeScale / Time.deltaTime;

		frames++;

		if( timeleft <= 0.0 )
		{
			// At a steady 60 fps with timeScale 1, each frame adds 60, so 30 frames give 1800 / 30
			// = 60.
			fps = frames != 0 ? accum/frames : 0;

			timeleft = updateInterval;
			accum = 0;
			frames = 0;

			if(myLabel)
			{
				myLabel.text = fps.ToString("0.00");
			}
		}
	}
}
