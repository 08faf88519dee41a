using UnityEngine;

// Rests at the idle pose; a target set with SetTarget holds for the frame it was set in, so the
// camera eases back to the idle pose once its callers stop setting one.
public class CameraController : MonoBehaviour
{
	public float idleSpeed = 5f;

	Vector3 idlePosition, targetPosition;
	Quaternion idleRotation, targetRotation;
	float targetSpeed;
	bool hasIdle, hasTarget;

	public static CameraController Find()
	{
		return Camera.main.GetComponent<CameraController>();
	}

	public void SetIdleTransform(Vector3 position, Quaternion rotation)
	{
		idlePosition = position;
		idleRotation = rotation;
		// The first pose is taken at once rather than flown to.
		if (!hasIdle)
		{
			transform.position = position;
			transform.rotation = rotation;
			hasIdle = true;
		}
	}

	public void SetTarget(Vector3 position, Quaternion rotation, float speed)
	{
		targetPosition = position;
		targetRotation = rotation;
		targetSpeed = speed;
		hasTarget = true;
	}

	void LateUpdate()
	{
		if (hasTarget || hasIdle)
		{
			float t = Mathf.Clamp01((hasTarget ? targetSpeed : idleSpeed) * Time.deltaTime);
			transform.position = Vector3.Lerp(transform.position, hasTarget ? targetPosition : idlePosition, t);
			transform.rotation = Quaternion.Slerp(transform.rotation, hasTarget ? targetRotation : idleRotation, t);
		}
		hasTarget = false;
	}
}
