// Stand-in for the strategy camera package (StrategyCam): a camera that looks at a point inside x/z limits, keeping its height and angle.
using UnityEngine;

public class StrategyCam : MonoBehaviour
{
	public float minX, maxX, minZ, maxZ;

	public void setLookAt(Vector3 point)
	{
		point.x = Mathf.Clamp(point.x, minX, maxX);
		point.z = Mathf.Clamp(point.z, minZ, maxZ);
		transform.position += point - RtsCamera.LookAtPoint(transform, point.y);
	}
}
