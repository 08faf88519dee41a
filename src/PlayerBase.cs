/*
 * Base behaviour for an archer. Awake caches the match controller, transform, Animator,
 * AudioSource and named child transforms, and the other members rely on these. Aiming is driven
 * through an Animator bool that also triggers the bow-string sound. Helpers cover facing a target,
 * spawning arrows, texturing the avatar and showing or hiding the object, while ShootArrow and
 * isPlayerControlled are virtual hooks whose base versions do nothing or return true.
 */
using UnityEngine;

public class PlayerBase : MonoBehaviour
{
	protected MatchController match;
	
	protected ArrowController arrow;
	
	protected Transform MyTransform;
	
	protected Transform playerModel;
	
	public float velocity = 15;
	
	protected Transform lfist, rfist;
	
	protected int waitToStringState = Animator.StringToHash ("Base Layer.WaitToString");
	protected int stringArrowState = Animator.StringToHash ("Base Layer.StringArrow");
	protected int releaseArrowState = Animator.StringToHash ("Base Layer.ReleaseArrow");
	
	protected string aimingParamName = "Aiming";
	
    private AudioSource MyAudio;
    public AudioClip stringBow;
    public AudioClip fireArrow;
	
	protected Animator MyAnimator;

    public GameObject arrowPrefab;

	public virtual bool aiming
	{
		get
		{
			return MyAnimator.GetBool (aimingParamName);
		}
		protected set
		{
			// The sound plays only when aiming is switched on, not when it is cleared.
			if (value) PlaySound (stringBow);

			MyAnimator.SetBool (aimingParamName, value);
		}
	}

    public void SetAvatarTexture(int flag, bool shouldUseFallback)
    {
        Texture texture = GameConstants.Instance.PlayerTextureForFlag(flag, shouldUseFallback);
        // With no texture for the flag, the current material is left untouched.
        if (texture == null)
        {
            return;
        }
        var player = MyTransform.Find("Sphere");
        if (player != null && player.renderer != null)
        {
            player.renderer.material.mainTexture = texture;
        }
    }

    public int playerTag
    {
        get;
        set;
    }

	protected void Awake()
	{
		match = MatchController.instance;
		
		MyTransform = transform;
		
		MyAnimator = GetComponent <Animator> ();
		
		playerModel = MyTransform.Find("Sphere");
		lfist = Search(MyTransform, "LFistHolder");
		rfist = Search(MyTransform, "RFistHolder");

        MyAudio = audio;
	}
	
	public virtual void RotateToTarget(Transform target)
	{
		Vector3 relativePos = (target.position - this.MyTransform.position);
    	// The rotation faces the target and then turns 90 degrees about the vertical axis.
    	Quaternion rotation = Quaternion.LookRotation(relativePos) * Quaternion.AngleAxis(90, Vector3.up);

		this.MyTransform.rotation = rotation;
	}

    public void PlaySound(AudioClip sound)
    {
        if (sound == null || MyAudio == null) return;
        MyAudio.PlayOneShot(sound);
    }
	
	/// <summary>
	/// Searches depth-first and checks the node itself before its children, so the first match in
	/// that order wins; returns null when no node has the name.
	/// </summary>
	public Transform Search( Transform target, string name )
	{
		if (target.name == name) return target;

		for (int i = 0; i<target.childCount; i++)
		{
			Transform foundTransform = Search(target.GetChild(i), name);
			if (foundTransform != null) return foundTransform;
		}
		return null;
	}
	
    public virtual void ShootArrow()
    {
    }

    protected ArrowController CreateArrow()
    {
        var arrow = Instantiate(arrowPrefab) as GameObject;
        return arrow.GetComponent<ArrowController>();
    }
    
    public float MaxArrowDistance()
    {
        // Twice the arrow's current straight-line distance to the match target; for example, 12
        // units away gives 24.
        return Vector3.Distance(this.arrow.transform.position, match.target.transform.position) * 2;
    }

    public virtual bool isPlayerControlled()
    {
        return true;
    }

    public void Hide(bool hide)
    {
        // Changes the active state only when it differs from the requested one.
        if (gameObject.activeSelf == hide)
        {
            gameObject.SetActive(!hide);
        }
    }
}
