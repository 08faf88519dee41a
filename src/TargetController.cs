/*
 * Measures the target disc's radius once at Start and converts hit points into ring scores.
 */
using UnityEngine;

public class TargetController : MonoBehaviour
{
    public float radius { get; private set; }
	
    private Transform MyTransform;

    private void Start()
    {
        MyTransform = this.transform;
        MeshFilter filter = MyTransform.GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;
        this.radius = mesh.bounds.size.x * MyTransform.localScale.x * 0.5f;
        if (MyTransform.parent != null)
        {
            this.radius *= MyTransform.parent.transform.localScale.x;
        }
	}
	
    public int ScoreFromImpactPoint(Vector3 impactPoint)
    {
        Vector3 localPoint = MyTransform.InverseTransformPoint(impactPoint);
        localPoint.z = 0f;
        float dist = localPoint.magnitude;
        // Distance is in local units and ignores depth: 0.25 gives 11 - 3 = 8, zero gives 10, and
        // 1.5 gives 1.
        return 11 - Mathf.Clamp((int)Mathf.Ceil(10 * dist), 1, 10);
    }
}
