/*
 * Switches the audio mixer to this zone's snapshot when a collider tagged MainCamera enters its
 * trigger.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SnapshotZoneTrigger : MonoBehaviour 
{
    public AudioMixerSnapshot snapshot;
    public float TransitionTime = 1.0f;

    void OnTriggerEnter(Collider hit)
    {
        if(hit.tag == "MainCamera")
        {
            // Going through the manager lets repeat requests be skipped. Without a manager, the
            // snapshot transitions directly every time and nothing records which one is active.
            if(SnapshotZoneManager.current != null)
            {
                SnapshotZoneManager.current.SetNewSnapShot(snapshot, TransitionTime);
            }
            else
            {
                snapshot.TransitionTo(TransitionTime);
            }
        }
    }
}
