using UnityEngine;
public class HudFps : MonoBehaviour
{
	private float accum = 0.0f; // FPS accumulated over the interval
	private int frames = 0;		// Frames drawn over the interval
	private float timeleft ;	// Left time for current interval
	public float updateInterval = 0.5f;
	
	public UILabel vLabel;
	
	
	void Start()
	{
		timeleft = updateInterval;
	}
	
	// Update is called once per frame
	void Update()
	{
		timeleft -= Time.deltaTime;
		accum += Time.timeScale/Time.deltaTime;
		++frames;

		// Interval ended - update GUI text and start new interval
		if (timeleft <= 0.0)
		{
			float lFPS = accum/frames;
			string lFPSText = string.Format("{0:F2} FPS", lFPS);
			vLabel.text = lFPSText;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
		}
	}
}
