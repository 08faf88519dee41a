/*
 * Drives the touch-controlled archer. ShootArrow puts an arrow in hand and shows the on-screen
 * controller. A press inside the controller starts aiming, and while the press is held the pointer
 * swings the camera around a pivot and turns the archer toward the centre of view. Lifting the
 * press, or the countdown reaching zero, calls releaseArrow, which fires only if the draw
 * animation is far enough along.
 */
using UnityEngine;

public class ArcherController : PlayerBase {
	
	CameraController camera;

	Transform target;
	float targetDistance;
	public Vector3 cameraPivotDisplace;
	Vector3 cameraPivot;
	public float cameraRadius;
	public float angleTowardsCameraWhenAiming = 95.0f;
	Vector2 angleBounds;
	Vector3 startTouchPosition;
	Vector2 angleToTarget;
	bool mouseDown;
	Vector2 aimPosition;

	/// <summary>
	/// Reads the animator flag; the setter also shows or hides the aim UI and, on true, restarts
	/// the countdown from timeAllowedForShoot.
	/// </summary>
	public override bool aiming {
		get {
			return MyAnimator.GetBool(aimingParamName);
		}
		protected set {
			base.aiming = value;
			match.ui.AimVisible(value);
			if (value) {
				timeLeftForShoot = timeAllowedForShoot;
				match.ui.ShowTimer(timeLeftForShoot);
			} else {
				match.ui.HideTimer();
			}
		}
	}
	public float timeAllowedForShoot = 15.0f;
	float timeLeftForShoot;
	protected void Awake () {
		base.Awake();
	}

	// Use this for initialization
	void Start () {
		camera = CameraController.Find();
		// These are the largest yaw and pitch offsets, in degrees, that the pointer can add around
		// the target direction.
		angleBounds.x = 20.0f;
		angleBounds.y = 13.5f;

		target = match.target.target.transform;
		targetDistance = Vector3.Distance(target.position,MyTransform.position);
		RotateToTarget(target);
	}

	public override void RotateToTarget(Transform target) {
		base.RotateToTarget(target);
		cameraPivot = MyTransform.position + MyTransform.TransformDirection(cameraPivotDisplace);
		// This is the horizontal angle in radians from the pivot to the target, taken in the XZ
		// plane; the drag yaw is added to it.
		angleToTarget.x = Mathf.Atan2(target.position.z-cameraPivot.z,(target.position.x-cameraPivot.x));
	}
	
	
	public override void ShootArrow () {
		arrow = CreateArrow ();
		match.ui.ShowController();
	}
	
	void releaseArrow () {
		AnimatorStateInfo stateInfo = MyAnimator.GetCurrentAnimatorStateInfo(0);
		aiming = false;
		// Aiming ends even when this early return is taken; the arrow stays in hand, and a new
		// press inside the controller is needed.
		if (stateInfo.nameHash != stringArrowState || stateInfo.normalizedTime < 0.9f)
			return;

		Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
		// The point is taken at the arrow's distance from the target, so the shot heads toward
		// whatever is at screen centre at that depth.
		Vector3 forwardPoint = ray.GetPoint(Vector3.Distance(arrow.transform.position,target.position));
		float maxDistance = MaxArrowDistance();
		arrow.Fire((forwardPoint - arrow.transform.position).normalized*velocity,maxDistance);
		arrow = null;
		PlaySound(fireArrow);
		match.ui.HideController();
	}

	bool isMouseInsideController () {
		UISprite ctrl = match.ui.controller;
		Vector2 ctrlCenter = match.ui.ControllerCenter();
		float radius = ctrl.width*0.5f;
		return Vector2.Distance(ctrlCenter, new Vector2(Input.mousePosition.x, Input.mousePosition.y)) < radius;
	}

	new void Update () {
		if (match.isPaused) {
			aiming = false;
			// A finger lifted during the pause is never seen, so the hold ends here.
			mouseDown = false;
			match.ui.HideControllerTutorial();
			return;
		}
		if (!arrow)
			return;
		if (arrow) {
			arrow.transform.position = rfist.position;
			arrow.transform.rotation = Quaternion.LookRotation(lfist.position - rfist.position) * Quaternion.AngleAxis(90.0f,Vector3.right);
		}
		if (Input.GetMouseButtonDown(0)) {
			if (isMouseInsideController()) {
				mouseDown = true;
				startTouchPosition = Input.mousePosition;
				aiming = true;
				match.ui.HideControllerTutorial();
			
			} else {

				match.ui.ShowControllerTutorial();
			}
		}
		// Mathf.Max below clamps the countdown to exactly zero, so this equality ends the hold
		// when time runs out.
		if (Input.GetMouseButtonUp(0) || timeLeftForShoot == 0.0f) {
			if (mouseDown)
				releaseArrow();
			mouseDown = false;

		}
		if (mouseDown) {
			
			timeLeftForShoot = Mathf.Max(0.0f,timeLeftForShoot - Time.deltaTime);
			match.ui.ShowTimer(timeLeftForShoot);
			Vector3 mPos = Input.mousePosition;
			UISprite ctrl = match.ui.controller;
			Vector2 ctrlCenter = match.ui.ControllerCenter();
			float ctrlHeight = 2.0f * ctrlCenter.y;

			float mouseX = Mathf.Clamp(mPos.x, 0.0f, Screen.width);
			float mouseY = Mathf.Clamp(mPos.y, 0.0f, ctrlHeight);
			// Each axis maps to -1..1, and the vertical range is twice the controller centre's
			// height, so that centre maps to 0; x at 0 gives normX -1, a yaw of +20 degrees.
			float normX = Mathf.Lerp(-1.0f, 1.0f, Mathf.InverseLerp(0.0f, Screen.width, mouseX));
			float normY = Mathf.Lerp(-1.0f, 1.0f, Mathf.InverseLerp(0.0f, ctrlHeight, mouseY));

			Debug.Log ("Mouse position: " + mPos);
			float aimDirX = (Mathf.Deg2Rad * (-normX*angleBounds.x)) + angleToTarget.x;
			float aimDirY = (Mathf.Deg2Rad * (normY*angleBounds.y));
			// The camera sits on the far side of the pivot from the aim direction and looks back
			// through the pivot.
			Vector3 cameraAim = cameraPivot - cameraRadius*new Vector3(Mathf.Cos(aimDirX), 0, Mathf.Sin(aimDirX));
			cameraAim.y = cameraPivot.y + cameraRadius*Mathf.Sin(aimDirY);
			camera.SetTarget(cameraAim, Quaternion.LookRotation(cameraPivot - cameraAim), 50.0f);
			
			Ray ray = Camera.main.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0.0f));
			float distanceToTarget = targetDistance;
			Vector3 forwardPoint = ray.GetPoint(distanceToTarget);
			MyTransform.LookAt(forwardPoint);
			// We need to make sure it's rotating the player only on the Y.
			Vector3 euler = MyTransform.rotation.eulerAngles;
			// The added offset turns the body by angleTowardsCameraWhenAiming degrees from the
			// view direction.
			euler.x = 0.0f;
			euler.z = 0.0f;
			euler.y += angleTowardsCameraWhenAiming;
			MyTransform.rotation = Quaternion.Euler(euler);
		}
	
	}


}
