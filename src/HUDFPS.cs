using UnityEngine;

public class HUDFPS : MonoBehaviour
{
	public float updateInterval = 0.5F;
	
	private float accum   = 0; // FPS accumulated over the interval
	private int   frames  = 0; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	
	void Start()
	{
		timeleft = updateInterval; 
	}
	
	void Update()
	{
		timeleft -= Time.deltaTime;
		// Time.timeScale / deltaTime is the per-frame rate; for example, 0.016 s at scale 1 gives
		// 62.5.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
		if( timeleft <= 0.0 ) {
			// Average of the per-frame rates over the interval, not frames divided by time.
			float fps = accum/frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			gameObject.GetComponent<tk2dTextMesh>().text = format;
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
		}
	}
}
