using UnityEngine;

// The arrow's trail: sticks to the tracked transform until told to stay where it is.
public class PositionFollower : MonoBehaviour
{
	public Transform TrackedTransform { get; set; }

	void LateUpdate()
	{
		if (TrackedTransform)
			transform.position = TrackedTransform.position;
	}

	public void StopFollowingLeaveTrail()
	{
		TrackedTransform = null;
	}
}
