/*
 * Launches an arrow, flies it under physics, detects where it strikes, shakes it in place and
 * scores it. Fire or FireToHitPoint records the launch state and hands the velocity to a
 * coroutine. From then on FixedUpdate turns the arrow along its velocity, releases the trail, ends
 * the flight past a distance limit and raycasts back over each step to find a hit. A hit removes
 * the Rigidbody, reports to the MatchController and starts a timed shake that Update plays around
 * the impact point. Start must have run before Fire, because Fire reads the cached transform,
 * camera and trail.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

// State of an arrow
public class ArrowController : MonoBehaviour
{
    public float trailFollowDuration = 1;
    public float shakeDuration = 2f;
    public float shakeDurationRandomness = 0.5f;

    Transform MyTransform;
    Rigidbody MyRigidbody;

    float trailFollowTime = 0;
    Vector3 launchPosition;
    Vector3 prevPosition;
    float maxDistanceFromLaunch;
    CameraController camera;
    PositionFollower trail;
    Vector3 cameraDisplace;
    Transform MyTail;
    Transform arrowObject;

    public Vector3 wind
    {
        get;
        set;
    }

    // Detach from control
    public void MakeKinematic()
    {
        MyRigidbody.isKinematic = true;
        MyRigidbody.useGravity = false;
        MyRigidbody.collider.isTrigger = true;
        // Because the Rigidbody is destroyed and the field nulled, FixedUpdate and OnHitSomething
        // return early from then on.
        Destroy(MyRigidbody);
        MyRigidbody = null;
    }

    public void PlaySound(AudioClip sound)
    {
        if (sound == null || MyAudio == null)
            return;

        MyAudio.PlayOneShot(sound);
    }

    public void FireToHitPoint(Vector3 point, float speed, float maxDistanceFromLaunch)
    {
        // The horizontal speed is held constant, so the flight time is the ground distance divided
        // by speed. The vertical speed solves y1 = y0 + vy·T + g·T²/2. For example, a distance of
        // 20 at speed 10 gives T = 2, and at equal heights with g = -9.81 this gives vy = 9.81.
        var h = Vector3.Distance(MyTransform.position,
                                 new Vector3(point.x, MyTransform.position.y, point.z));

        var p0 = MyTransform.position;
        var T = h / speed;

        var y1 = point.y;
        var y0 = p0.y;
        var g = Physics.gravity.y;
        var vyImpulse = (y1 - y0) / T - g * T / 2;

        var vxImpulse  = (point.x - p0.x) / T;
        var vzImpulse = ( point.z - p0.z ) / T;

        var v = new Vector3(vxImpulse,vyImpulse,vzImpulse);
        
        Fire(v, maxDistanceFromLaunch);
    }

    public void Fire(Vector3 velocity, float maxDistanceFromLaunch)
    {
        this.maxDistanceFromLaunch = maxDistanceFromLaunch;
        prevPosition = launchPosition = MyTransform.position;
        trailFollowTime = 0;
        cameraDisplace = MyTransform.position - camera.transform.position;
        cameraDisplace += new Vector3(0, 0.2f, 0.5f);

        trail.TrackedTransform = MyTail;

        StartCoroutine(DoFire(velocity));

        match.OnArrowLaunched(this);
    }

    System.Collections.IEnumerator DoFire(Vector3 velocity)
    {
        MyRigidbody.isKinematic = false;
        MyRigidbody.useGravity = true;
        // The velocity is assigned one physics step later, after the body has been switched to
        // dynamic with gravity.
        yield return new WaitForFixedUpdate();
        MyRigidbody.velocity = velocity;
    }



    float shakeTime = 0;
    float chosenShakeDuration;
    Vector3 impactPoint;
    Vector3 impactPosition;
    Vector3 impactAngles;
    Quaternion impactRotation;

    AudioSource MyAudio;
    public AudioClip arrowHitTarget;

    void Start()
    {
        match = MatchController.instance;
        trail = GameObject.Find("Trail").GetComponent<PositionFollower>();
        MyTransform = transform;
        MyRigidbody = rigidbody;
        camera = CameraController.Find();
        MyTail = MyTransform.Find("Tail").transform;
        arrowObject = MyTransform.Find("Cone");

        var m = arrowObject.GetComponent<MeshFilter>();
        
        var mesh = m.sharedMesh;
        // The arrow length is the mesh depth scaled by the cone's local z and the arrow's local y.
        // StopTunneling uses it to place the arrow against a surface.
        length = mesh.bounds.size.z * arrowObject.transform.localScale.z * MyTransform.localScale.y;

        MyAudio = audio;
    }

    // change the world-space in which we shake to impactPoint -> impactPosition
    void Update()
    {
        // shakeTime is only set above zero by OnHitSomething, so before a hit this method does
        // nothing.
        if (shakeTime <= 0)
            return;

        shakeTime = Mathf.Max(0, shakeTime - Time.deltaTime);

        // On the step where the timer runs out, the arrow snaps back to the exact pose it had at
        // impact.
        if (shakeTime <= 0)
        {
            MyTransform.position = impactPosition;
            MyTransform.rotation = impactRotation;
            return;
        }

        var r = Vector3.Distance(impactPoint, impactPosition);
        // The angle swings at 8 cycles per second around the stored horizontal angle. Its
        // amplitude fades linearly from π/40 (4.5°) at the start of the shake to 0 at the end.
        var a = impactAngles.z + Mathf.Cos(shakeTime * 2 * Mathf.PI * 8) * Mathf.Lerp(0, Mathf.PI / 40,
                                                                                      shakeTime/ chosenShakeDuration);
        var cosa = Mathf.Cos(a);
        var cosay = cosa * Mathf.Tan(impactAngles.y);
        var p = impactPoint - r * new Vector3(Mathf.Sin(a), cosay, cosa);

        MyTransform.position = p;

        // This avoids a look rotation along a zero vector and applies the same 90° correction that
        // FixedUpdate uses.
        if (impactPoint != MyTransform.position)
            MyTransform.rotation = Quaternion.LookRotation(impactPoint - MyTransform.position)*Quaternion.AngleAxis(90, Vector3.right);
    }

    void StopTunneling()
    {
        // not moving, no need to bother
        if (MyRigidbody.velocity.magnitude < 0.1f ||
            MyRigidbody.position == launchPosition)
            return;

        var p0 = MyTransform.position;

        // back up a bit, to where we were last frame
        var p1 = p0 - MyRigidbody.velocity*Time.fixedDeltaTime;

        // cast a ray from the new position to the old to find where we hit
        // collider
        RaycastHit rh;
        // The ray runs from the current position backwards over the distance covered in the last
        // fixed step.
        Ray r = new Ray(p0, (p1-p0).normalized);
        if (Physics.Raycast(r, out rh, Vector3.Distance(p0, p1)))
        {
            // Striking another arrow does not count as a hit.
            if (rh.transform.tag == "arrow")
                return;

            // other object that we hit
            var h = rh.transform.gameObject;

            var p = rh.point;
            // The arrow is first placed one length back along the path from the hit point. This
            // position is kept if the second cast misses.
            MyTransform.position = p + r.direction * length;


            // arrow after hit is mostly buried in the other object.
            // back up so that the tip of the arrow is where we hit, but
            // random part of it coming out the other side is buried
            var r1 = new Ray(r.GetPoint(20), -r.direction);
            if (h.collider.Raycast(r1, out rh, 1000f))
            {
                p = rh.point;
                // With a length of 1, the arrow ends 0.7 to 0.8 units back from the entry face.
                var backupDistance = r1.direction*length*Random.Range(0.7f, 0.8f);
                MyTransform.position = p- backupDistance;
            }


            Debug.Log("Tunneling");
            // p is the entry point when the second cast found one, otherwise the first hit point.
            OnHitSomething(h, p);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Every physics collision ends the flight as a miss, so scored hits come only from the
        // raycast in StopTunneling.
        OnArrowOutOfBounds();        
    }

    void FixedUpdate()
    {
        if (MyRigidbody == null)
            return;

        if (MyRigidbody.isKinematic)
            return;

        if (hitObject != null)
            return;

        // The trail follows the tail for trailFollowDuration seconds of physics time and is then
        // released once.
        if (trailFollowTime < trailFollowDuration)
        {
            trailFollowTime += Time.fixedDeltaTime;
        }
        else if (trail.TrackedTransform == MyTail)
        {
            trail.StopFollowingLeaveTrail();
        }

        // Flying farther than the limit from the launch point ends the flight with no hit object.
        if (Vector3.Distance(MyTransform.position, launchPosition) > maxDistanceFromLaunch)
        {
            OnArrowOutOfBounds();
            return;
        }

        var lookAtVelocity = Quaternion.LookRotation(MyRigidbody.velocity) * Quaternion.AngleAxis(90,Vector3.right);
        MyTransform.rotation = lookAtVelocity;

        StopTunneling();

        prevPosition = MyTransform.position;
    }

    void OnArrowOutOfBounds()
    {
        arrowObject.renderer.enabled = false;
        MyRigidbody.velocity = Vector3.zero;
        MakeKinematic();
        match.OnArrowFlightFinished(this, null);

        Debug.Log("Arrow out of bounds");
    }

    GameObject hitObject;
    float length;
    MatchController match;


    void OnHitSomething(GameObject hitObject, Vector3 hitPoint)
    {
        // After the first hit the body is gone, so any later hit is ignored.
        if (MyRigidbody == null || MyRigidbody.isKinematic)
            return;
        Debug.Log("Hit");

        MyRigidbody.velocity = Vector3.zero;
        this.hitObject = hitObject;

        impactPoint = hitPoint;
        impactPosition = MyTransform.position;
        impactRotation = MyTransform.rotation;

        // With the defaults, the shake lasts between 2 and 2.5 seconds.
        chosenShakeDuration = shakeDuration + Random.Range(0, shakeDurationRandomness);
        // The angles are stored in radians, in the y and z components, where Update reads them.
        impactAngles.y = Mathf.Atan2(impactPoint.y - impactPosition.y, impactPoint.z - impactPosition.z);
        impactAngles.z = Mathf.Atan2(impactPoint.x - impactPosition.x, impactPoint.z - impactPosition.z);

        MakeKinematic();

        // The match is told about the hit object before the shake starts.
        match.OnArrowFlightFinished(this, hitObject);

        shakeTime = chosenShakeDuration;

        if (hitObject.tag == "target")
        {
            PlaySound(arrowHitTarget);
        }
    }

    public int ArrowScore()
    {
        // The score is 0 unless the hit object is tagged target and carries a TargetController,
        // which scores from the stored impact point.
        if (hitObject == null || hitObject.tag != "target")
            return 0;

        var tc = hitObject.GetComponent<TargetController>();
        if (tc == null)
            return 0;

        return tc.ScoreFromImpactPoint(impactPoint);
    }
}
