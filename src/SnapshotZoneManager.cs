/*
 * Holds the current audio mixer snapshot for the scene. A static instance is set in Awake, so the
 * last object to wake is the one triggers use.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SnapshotZoneManager : MonoBehaviour
{
    [HideInInspector]
    public static SnapshotZoneManager current;

    private AudioMixerSnapshot currentSnapShot;

    public void SetNewSnapShot(AudioMixerSnapshot snapShot, float transitionTime)
    {
        // Skips re-running a transition when the same snapshot is requested again, such as when
        // the camera re-enters a zone it is already in.
        if(snapShot == currentSnapShot) { return; }

        snapShot.TransitionTo(transitionTime);
        currentSnapShot = snapShot;
    }


    private void Awake()
    {
        current = this;
    }
}
