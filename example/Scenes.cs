using System;
using System.Collections.Generic;
using UnityEngine;

// The three scenes, built from code: only the objects, components and inspector fields the scripts use.
static class Scenes
{
	public static void Menu()
	{
		Toolkits();
		new GameObject("GiftizButton").AddComponent<GGUIGiftizButton>();
		new GameObject("Menu").AddComponent<Menu>();
	}

	public static void Tournament()
	{
		Toolkits();
		new GameObject("TournamentMain").AddComponent<TournamentMain>();
	}

	// The target stands at the origin facing -z; the archers stand on its z axis at the round's distance.
	static readonly float[] distances = { 8, 12, 16 };
	const float targetHeight = 1.2f;

	public static void Match()
	{
		Toolkits();
		GameObject cam = Make("Main Camera", null, new Vector3(1, 2, -distances[0] - 3));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<CameraController>();
		Make("Trail", null, Vector3.zero).AddComponent<PositionFollower>();

		ShootingPositions positions = Make("ShootingPositions", null, Vector3.zero).AddComponent<ShootingPositions>();
		for(int i = 0; i < distances.Length; i++)
		{
			Transform p = Make("Position" + (i + 1), positions.transform, Vector3.zero).transform;
			ShootingPositions.GamePosition gp = new ShootingPositions.GamePosition();
			gp.targetPos = Make("TargetPos", p, new Vector3(0, targetHeight, 0)).transform;
			gp.archerPos = Make("ArcherPos", p, new Vector3(0, 0, -distances[i])).transform;
			gp.distance = distances[i];
			positions.gamePositions.Add(gp);
		}

		// Target.RotateToPlayer turns the target 270° about x; the Sphere's 90° brings its x-y plane back upright, facing the archer.
		GameObject targetObject = Make("Target", null, new Vector3(0, targetHeight, 0));
		Target target = targetObject.AddComponent<Target>();
		GameObject sphere = Make("Sphere", targetObject.transform, Vector3.zero);
		sphere.transform.localRotation = Quaternion.Euler(90, 0, 0);
		sphere.tag = "target";
		SetMesh(sphere, new Vector3(2, 2, 0.1f));
		sphere.AddComponent<Renderer>();
		BoxCollider face = sphere.AddComponent<BoxCollider>();
		face.size = new Vector3(2, 2, 0.2f);
		face.isTrigger = true;
		sphere.AddComponent<TargetController>();

		GameObject ground = Make("Ground", null, new Vector3(0, -0.5f, 0));
		ground.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

		Vector3 stand = new Vector3(0, 0, -distances[0]);
		PlayerPosition playerPosition = Make("PlayerPosition", null, stand).AddComponent<PlayerPosition>();
		playerPosition.cameraOfsetForIdlePosition = new Vector3(1, 2, -3);
		playerPosition.cameraAngleOffset = new Vector3(10, 0, 0);

		// The arrow points along its local y from its origin (the tail); kinematic until fired, kept far below the ground.
		GameObject arrow = Make("Arrow", null, new Vector3(0, -50, 0));
		arrow.tag = "arrow";
		Rigidbody body = arrow.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;
		arrow.AddComponent<BoxCollider>().size = new Vector3(0.05f, 0.2f, 0.05f);
		arrow.AddComponent<AudioSource>();
		Make("Tail", arrow.transform, Vector3.zero);
		GameObject cone = Make("Cone", arrow.transform, new Vector3(0, 0.5f, 0));
		cone.transform.localRotation = Quaternion.Euler(-90, 0, 0);
		SetMesh(cone, new Vector3(0.05f, 0.05f, 1));
		cone.AddComponent<Renderer>();
		arrow.AddComponent<ArrowController>().arrowHitTarget = Sound("arrow-hit-target");

		ArcherController player = Archer("Archer", stand).AddComponent<ArcherController>();
		player.arrowPrefab = arrow;
		player.stringBow = Sound("string-bow");
		player.fireArrow = Sound("fire-arrow");
		player.velocity = 40;
		player.cameraPivotDisplace = new Vector3(0, targetHeight, 0);
		player.cameraRadius = 1.5f;
		AIController computer = Archer("Opponent", stand).AddComponent<AIController>();
		computer.arrowPrefab = arrow;
		computer.stringBow = player.stringBow;
		computer.fireArrow = player.fireArrow;

		Make("FpsCounter", null, Vector3.zero).AddComponent<FpsCounter>();
		GameObject billboard = Make("Billboard", null, new Vector3(6, 3, 4));
		billboard.AddComponent<Renderer>();
		billboard.AddComponent<BillboardLaub>();

		MatchController match = Make("MatchController", null, Vector3.zero).AddComponent<MatchController>();
		// MatchController's inspector fields.
		match.target = target;
		match.player = player;
		match.opponent = computer;
		match.playerPosition = playerPosition;
	}

	static void Toolkits()
	{
		foreach(string name in new[] { "UIToolkit-Sprites", "UIToolkit-Sprites2", "UIToolkit-Fonts" })
			new GameObject(name).AddComponent<UIToolkit>();
	}

	static GameObject Make(string name, Transform parent, Vector3 localPosition)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = localPosition;
		return g;
	}

	// The sounds are missing: blank clips named for their use.
	static AudioClip Sound(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	static void SetMesh(GameObject g, Vector3 size)
	{
		Mesh mesh = new Mesh();
		mesh.bounds = new Bounds(Vector3.zero, size);
		g.AddComponent<MeshFilter>().sharedMesh = mesh;
	}

	// An archer faces the target with its local -x (PlayerBase.RotateToTarget); the bow hand is on that side, the draw hand at the camera pivot.
	static GameObject Archer(string name, Vector3 position)
	{
		GameObject archer = Make(name, null, position);
		Animator animator = archer.AddComponent<Animator>();
		animator.SetBoolState("Aiming", true, "Base Layer.StringArrow", 1f);
		animator.SetBoolState("Aiming", false, "Base Layer.WaitToString", 1f);
		archer.AddComponent<AudioSource>();
		Make("Sphere", archer.transform, new Vector3(0, 0.9f, 0)).AddComponent<Renderer>();
		Make("LFistHolder", archer.transform, new Vector3(-0.6f, targetHeight, 0));
		Make("RFistHolder", archer.transform, new Vector3(0, targetHeight, 0));
		return archer;
	}
}
