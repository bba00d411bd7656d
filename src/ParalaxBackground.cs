/*
 * Each LateUpdate, moves this object to the follow target's x and z while keeping its own y, so it
 * tracks the target horizontally.
 */
using UnityEngine;

public class ParalaxBackground : MonoBehaviour 
{
    public Transform FollowTarget;
    
    public float ScaleOffset;

    private Vector3 newPos;

    void LateUpdate()
    {
        if (FollowTarget != null)
        {
            newPos = new Vector3(FollowTarget.position.x, transform.position.y, FollowTarget.position.z);
            transform.position = newPos;
        }
    }
}
