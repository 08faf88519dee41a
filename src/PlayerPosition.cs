/*
 * Places a shooting position relative to the match target. One method moves it along the line to
 * the target to a set distance, and the other turns it to face the target and derives an idle
 * camera pose from it.
 */
using UnityEngine;
 
public class PlayerPosition : MonoBehaviour
{
    public Vector3 cameraOfsetForIdlePosition;
    public Vector3 cameraAngleOffset;

    private MatchController match;

	private void Awake()
	{
        this.match = MatchController.instance;
	}

    public void SetIdlePositionForCamera(CameraController camera)
    {
        Transform playerPositionTransform = this.transform;
        Vector3 position = playerPositionTransform.position;
		Vector3 targetPos = this.match.target.transform.position;
		Vector3 rotate = (targetPos - position);
        // Side effect: this transform's rotation changes, and the offset below is read in that
        // rotated frame.
        playerPositionTransform.rotation = Quaternion.LookRotation(rotate);
        Vector3 newPosition = position + playerPositionTransform.TransformDirection(this.cameraOfsetForIdlePosition);
        Quaternion newRotation = Quaternion.LookRotation(position - newPosition) * Quaternion.AngleAxis(this.cameraAngleOffset.x, Vector3.left);
        camera.SetIdleTransform(newPosition, newRotation);
    }

	public void SetDistanceFromTarget(float distance)
	{
		Transform playerPositionTransform = this.transform;
		
		Vector3 playerPosition = playerPositionTransform.position;
		
		Vector3 targetPos = this.match.target.transform.position;
		
		Vector3 relativePos = targetPos - playerPosition;
		
		Vector3 newPlayerPosition = targetPos - relativePos.normalized * distance;
		
		// Height is kept, so the true distance can differ: with the target at the origin, position
		// (0,1,10) and distance 4, the result is about (0,0.4,3.98), with y then set back to 1.
		newPlayerPosition.y = playerPosition.y;
		
		playerPositionTransform.position = newPlayerPosition;
	}
}
