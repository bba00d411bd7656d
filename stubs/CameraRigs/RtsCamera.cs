// Stand-in for the RTS camera rig package (RtsCamera, RtsCameraMouse, RtsCameraKeys): a camera that keeps its offset to the ground point it looks at.
using UnityEngine;

public class RtsCamera : MonoBehaviour
{
	// Limits of the look-at point (x and z).
	public Vector3 MinBounds;
	public Vector3 MaxBounds;
	// World units per second while gliding to a JumpTo target.
	public float GlideSpeed = 30f;

	Vector3 _goal;
	bool _gliding;

	// Looks at the target: at once when snap, else glides there over the next frames.
	public void JumpTo(Transform target, bool snap)
	{
		Vector3 p = target.position;
		_goal = new Vector3(Mathf.Clamp(p.x, MinBounds.x, MaxBounds.x), p.y, Mathf.Clamp(p.z, MinBounds.z, MaxBounds.z));
		_gliding = !snap;
		if (snap)
			transform.position += _goal - LookAtPoint(transform, _goal.y);
	}

	void LateUpdate()
	{
		if (!_gliding)
			return;
		Vector3 left = _goal - LookAtPoint(transform, _goal.y);
		float step = GlideSpeed * Time.unscaledDeltaTime;
		_gliding = left.magnitude > step;
		transform.position += _gliding ? left.normalized * step : left;
	}

	// Where the view axis meets the horizontal plane at the given height (straight below when not looking down).
	internal static Vector3 LookAtPoint(Transform t, float height)
	{
		Vector3 p = t.position, f = t.forward;
		if (f.y > -1e-4f)
			return new Vector3(p.x, height, p.z);
		return p + f * ((height - p.y) / f.y);
	}
}

// Mouse and key controls of the rig: the game only switches them on and off.
public class RtsCameraMouse : MonoBehaviour { }
public class RtsCameraKeys : MonoBehaviour { }
