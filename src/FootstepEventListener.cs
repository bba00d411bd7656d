/*
 * Plays a footstep clip when an animation event arrives from the entity's idle, walk or run clip,
 * and picks clips at random without playing the same one twice in a row. Awake takes the
 * AnimationModule from a CompoundEntity on the same object, and each event checks its clip against
 * that module before any sound plays.
 */
using UnityEngine;
using System.Collections.Generic;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Modules;

public class FootstepEventListener : MonoBehaviour {

    private CompoundEntity _compoundEntity;
    private AnimationModule _animMod;

    [SerializeField]
    public List<AudioClip> FootStepClips;

    public AudioSource source;

    /// <summary>
    /// Index of the last clip played. It starts at 0, so the first random pick never lands on clip
    /// 0 when there is more than one clip.
    /// </summary>
    private int lastPlayed = 0;

    public void Awake()
    {
        _compoundEntity = this.gameObject.GetComponent<CompoundEntity>();
        if(_compoundEntity != null)
        {
            // _animMod is only set when a CompoundEntity is present, and PlayFootStep reads it on
            // every event, so this component expects to sit next to one.
            _animMod = _compoundEntity.animationMod;
        }
    }

    public void PlayFootStep(AnimationEvent aEvent)
    {
        // This event gets fired for A LOT of other things so we need to make sure we are being called by the correct animation clip
        // In this case that would be an IDLE/WALK/RUN
        bool isMovementClip = _animMod.IsPrimaryMovementClip(aEvent.animatorClipInfo.clip);
        if (isMovementClip && (FootStepClips.Count > 0) && (source != null))
        {
            int index = 0;
            if (FootStepClips.Count > 1)
            { // Prevent repeats when randomizing the Audio Clip used.
                index = Random.Range(0, FootStepClips.Count);
                // A repeat moves to a neighbouring clip: 0 becomes 1, the last index wraps to 0,
                // and any other index moves up one. For example, with 4 clips a repeated 2 becomes
                // 3 and a repeated 3 becomes 0, so the result always stays in range.
                if (index == lastPlayed && FootStepClips.Count > 1)
                {
                    if (lastPlayed == 0)
                    {
                        index = 1;
                    }
                    else if (lastPlayed == (FootStepClips.Count - 1))
                    {
                        index = 0;
                    }
                    else
                    {
                        index += 1;
                    }
                }
                lastPlayed = index;
            }
            if (FootStepClips[index] != null)
            {
                source.PlayOneShot(FootStepClips[index]);
            } else
            {
                Debug.LogWarning("Empty Footstep AudioClip exists for " + this.gameObject);
            }
        }
    }
}
