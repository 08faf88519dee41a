/*
 * Counts frames over real-time windows of about one second and draws the latest count in the
 * top-left corner; F1 toggles whether it is shown.
 */
using UnityEngine;

public class FpsCounter : MonoBehaviour {
	private int frame = 0;
	private double frameStartTime = 0.0d;
	private float fps = 0;
	private bool bShow;
	
	void Start () {
		frameStartTime = Time.realtimeSinceStartup;
		bShow = true;
	}
	
	void Update () {
		++frame;
		
		// The shown value is a whole frame count over a window just over one second, so the two
		// decimal places are always zero.
		if( Time.realtimeSinceStartup - frameStartTime > 1)
		{
			fps = frame;
			frame = 0;
			frameStartTime = Time.realtimeSinceStartup;
		}
		
		if (Input.GetKeyDown (KeyCode.F1))
		{
			if(bShow)
			{
				bShow = false;
			}
			else
			{
				bShow = true;
			}
		}
		
	}
	
	void OnGUI ()
	{
		if(bShow)
		{
			GUI.Label (new Rect (0, 0, 200, 20), "FPS : " + fps.ToString ("f2"));

		}
	}
}
