/*
 * Drives a computer-controlled archer. Each shot picks a random aim point around the target
 * centre, with a spread set by the difficulty and the round. The arrow is held between the fists
 * while the draw animation plays and is fired once that animation finishes.
 */
using UnityEngine;

public class AIController : PlayerBase {
	Vector3 aimPoint;

	public class MinMaxRange {
		public float min;
		public float max;

		public MinMaxRange(float min, float max) {
			this.min = min;
			this.max = max;
		}

		public float RandomInRange() {
			return Random.Range(min, max);
		}
	}

	/// <summary>
	/// Spread bounds are fractions of the target radius; precisionMin applies at blend factor 0 and
	/// precisionMax at factor 1.
	/// </summary>
	MinMaxRange precisionMin = new MinMaxRange(0.0f,0.5f);
	MinMaxRange precisionMax = new MinMaxRange(0.0f,0.5f);

	// Use this for initialization
	void Start () {
		MyAnimator = GetComponent<Animator>();
		RotateToTarget(match.target.transform);
	}

	public void SetDifficulty(PlayerInventory.Item difficulty) {
		switch (difficulty) {
		case PlayerInventory.Item.HardModeItem:
			precisionMin = new MinMaxRange(0.0f, 0.25f);
			precisionMax = new MinMaxRange(0.05f, 0.6f);
			break;
		case PlayerInventory.Item.MediumModeItem:
			precisionMin = new MinMaxRange(0.0f, 0.35f);
			precisionMax = new MinMaxRange(0.1f, 0.8f);
			break;
		// Any unlisted item falls through to the easy ranges.
		default:
		case PlayerInventory.Item.EasyModeItem:
			precisionMin = new MinMaxRange(0.15f, 0.5f);
			precisionMax = new MinMaxRange(0.25f, 1.2f);
			break;
		}
	}


	public override void ShootArrow () {
		arrow = CreateArrow ();
		float angle = Mathf.PI*2.0f * Random.Range (0.0f, 1.0f);
		// Each bound is blended linearly; on hard with a factor of 0.5, minPrec = 0 + 0.05*0.5 =
		// 0.025 and maxPrec = 0.25 + 0.35*0.5 = 0.425.
		float minPrec = precisionMin.min + (precisionMax.min-precisionMin.min)*match.shootingPositions.normalizedShotDifficultyForRound(match.round);
		float maxPrec = precisionMin.max + (precisionMax.max-precisionMin.max)*match.shootingPositions.normalizedShotDifficultyForRound(match.round);
		float precision = Random.Range(minPrec, maxPrec);
		// The offset lies in the world XY plane at a random angle, with a length of precision
		// times the target radius.
		aimPoint = match.target.target.transform.position + (match.target.target.radius*precision)*new Vector3(Mathf.Cos (angle), Mathf.Sin (angle), 0.0f);
		aiming = true;
	}

	// Update is called once per frame
	void Update () {
		AnimatorStateInfo stateInfo = MyAnimator.GetCurrentAnimatorStateInfo(0);
		if (arrow != null && aiming ) {
			arrow.transform.position = rfist.position;
			arrow.transform.rotation = Quaternion.LookRotation(lfist.position - rfist.position)* Quaternion.AngleAxis(90.0f,Vector3.right);
		}
		if (stateInfo.nameHash == stringArrowState && aiming ) { //This state must match the animation inside Archer_Arrow
			// This fires once the clip has played through; clearing aiming first keeps the arrow
			// from firing twice.
			if (stateInfo.normalizedTime >= 1.0f) {
				aiming = false;
				ReleaseArrow();
			}
		}
	}

	void ReleaseArrow () {
		arrow.FireToHitPoint(aimPoint, velocity, MaxArrowDistance());
		arrow = null;
		PlaySound(fireArrow);
	}


	public override bool isPlayerControlled() {
		return false;
	}

}
