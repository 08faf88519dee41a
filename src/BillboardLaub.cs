/*
 * Turns this object each frame to face the main camera by yaw only, and hides its renderer while
 * the object is behind the camera.
 */
using UnityEngine;

public class BillboardLaub : MonoBehaviour
{
	Transform mainCamTransform;
	Transform cachedTransform;
	
	void Start()
	{
		mainCamTransform = Camera.mainCamera.transform;
		cachedTransform = transform;
	}
	
	void Update()
	{
		Vector3 point = mainCamTransform.InverseTransformPoint(cachedTransform.position);
		if(point.z >= 0)
		{
			//	look at camera but strip pitch
			
			Vector3 camLook = mainCamTransform.position - cachedTransform.position;
			// Keeping only the vertical offset makes the target sit at the camera's x and z but at
			// this object's height, so LookAt adds no pitch.
			camLook.x = camLook.z = 0;
			cachedTransform.LookAt(mainCamTransform.position - camLook);
			renderer.enabled = true;
		}
		else
		{
			renderer.enabled = false;
		}
	}
}
