// Stand-in for the RTS camera rig package (RtsCamera, RtsCameraMouse, RtsCameraKeys): a camera that keeps its offset to the ground point it looks at, panned by keys.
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
		_goal = Clamp(target.position);
		_gliding = !snap;
		if (snap)
			transform.position += _goal - LookAtPoint(transform, _goal.y);
	}

	// Moves the look-at point by the offset, kept within the bounds.
	internal void Pan(Vector3 offset)
	{
		Vector3 from = LookAtPoint(transform, 0f);
		transform.position += Clamp(from + offset) - from;
	}

	Vector3 Clamp(Vector3 p) => new Vector3(Mathf.Clamp(p.x, MinBounds.x, MaxBounds.x), p.y, Mathf.Clamp(p.z, MinBounds.z, MaxBounds.z));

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

// Mouse controls of the rig: the game only switches them on and off, and nothing in the game moves the view by mouse.
public class RtsCameraMouse : MonoBehaviour { }

// Key controls of the rig: while enabled, the arrow keys held pan the view along the ground (forward as the camera faces), within the rig's bounds.
public class RtsCameraKeys : MonoBehaviour
{
	// World units per second (real time, so the view pans while the game is paused).
	const float PanSpeed = 20f;

	void Update()
	{
		Vector3 f = transform.forward;
		Vector3 forward = new Vector3(f.x, 0f, f.z).normalized, right = new Vector3(forward.z, 0f, -forward.x);
		Vector3 move = forward * (Axis(KeyCode.UpArrow) - Axis(KeyCode.DownArrow)) + right * (Axis(KeyCode.RightArrow) - Axis(KeyCode.LeftArrow));
		if (move != Vector3.zero)
			GetComponent<RtsCamera>().Pan(move * PanSpeed * Time.unscaledDeltaTime);
	}

	static float Axis(KeyCode key) => Input.GetKey(key) ? 1f : 0f;
}
