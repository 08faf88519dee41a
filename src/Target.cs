/*
 * Holds the target's scoring child and turns the target to face a player.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public TargetController target { get; private set; }

	private void Start()
	{
        target = this.transform.Find("Sphere").GetComponent<TargetController>();
	}
	
	public void RotateToPlayer(Vector3 playerPos)
	{
		Vector3 relativePos = (playerPos - this.transform.position);
    	Quaternion rotation = Quaternion.LookRotation(relativePos) * Quaternion.AngleAxis(270, Vector3.right);
		
		Vector3 euler = rotation.eulerAngles;
		// The pitch is then forced to 270 degrees, so only the heading follows the player.
		euler.x = 270;
		
		this.transform.rotation = Quaternion.Euler(euler);
	}
}
