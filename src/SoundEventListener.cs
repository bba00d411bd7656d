/*
 * Receives animation-event calls that play one-shot and looping sounds on one AudioSource. Each
 * call can be gated on a named animator layer being active in the entity's AnimationModule. A loop
 * change never overlaps two clips: Update fades the current loop down, then starts the queued clip
 * at full volume. FadingOut, currentFadeRate and nextLoop carry this state between the loop
 * methods and Update.
 */
using UnityEngine;
using RENNOTIA.Nullpoint;
using RENNOTIA.Nullpoint.Modules;

public class SoundEventListener : MonoBehaviour {
    public AudioSource source;

    //for switching
    bool FadingOut;
    /// <summary>
    /// Seconds a full fade from volume 1 to 0 takes; for example, 0.5 lowers volume by 2 per
    /// second.
    /// </summary>
    float currentFadeRate = 1.0f;
    /// <summary>
    /// Clip to start once the fade finishes; null means the fade just ends with nothing new
    /// started.
    /// </summary>
    AudioClip nextLoop;

    AnimationModule animMod;

    private void Awake()
    {
        CompoundEntity entity = this.GetComponent<CompoundEntity>();
        if (entity != null)
        {
            animMod = entity.animationMod;
        }
    }


    /// <summary>
    /// The check passes when there is no AnimationModule or no layer name, so sounds play
    /// unconditionally in those cases.
    /// </summary>
    bool PassesLayerCheck(string layerName)
    {
        if (animMod == null) return true;
        if (string.IsNullOrEmpty(layerName)) return true; // If the argument is blank there is no check to perform.
        return animMod.IsLayerActive(layerName); // Return whether or not this layer is active.
    }


    public void PlaySound(AudioClip sound)
    {
        PlaySound(sound, string.Empty); // Play with an empty LayerName.
    }


    public void PlaySound(AudioClip sound, string layerName)
    {
        if(sound != null && source != null && PassesLayerCheck(layerName))
        {
            if(sound != null)
            {
                source.PlayOneShot(sound);
            }
            else
            {
                Debug.LogWarning("Attempting to play sound: " + sound.name + "on " + this.gameObject.name + ", but no AudioClip has been hooked up to this object.");
            }
        }
    }




    public void PlaySound(UnityEngine.Object sound, float volume)
    {
        PlaySound(sound, volume, string.Empty);
    }

    /// <summary>
    /// Takes UnityEngine.Object so any asset can be passed in; anything that is not an AudioClip
    /// only logs a warning.
    /// </summary>
    public void PlaySound(UnityEngine.Object sound, float volume, string layerName)
    {
        if (sound != null && source != null && PassesLayerCheck(layerName))
        {
            AudioClip clip = sound as AudioClip;

            if (clip != null)
            {
                source.PlayOneShot(clip, volume);
            }
            else
            {
                Debug.LogWarning("Attempting to play sound: " + sound.name + "on " + this.gameObject.name + ", but no AudioClip has been hooked up to this object.");
            }
        }
    }

    // loop
    public void PlaySoundLoop(UnityEngine.Object sound, float fadeRate, int immediate) 
    {
        PlaySoundLoop(sound, fadeRate, immediate, string.Empty);
    }

    /// <summary>
    /// Starts the clip at once when immediate is 1 or nothing is playing; any other value queues it
    /// behind a fade-out of the current loop.
    /// </summary>
    public void PlaySoundLoop(UnityEngine.Object sound, float fadeRate, int immediate, string layerName)
    {
        if(sound != null & source != null && PassesLayerCheck(layerName))
        {
            AudioClip clip = sound as AudioClip;

            if(clip != null)
            {
                if (immediate == 1 || !source.isPlaying)
                {
                    // Volume goes back to 1 because an earlier fade may have left it lower.
                    source.volume = 1;
                    source.clip = clip;
                    source.loop = true;
                    source.Play();
                }
                else
                {
                    currentFadeRate = fadeRate;
                    FadingOut = true;
                    nextLoop = clip;
                }
            } else
            {
                Debug.LogWarning("Attempting to play sound: " + sound.name + "on " + this.gameObject.name + ", but no AudioClip has been hooked up to this object.");
            }
        }
    }

    public void StopLoop(float fadeRate)
    {
        StopLoop(fadeRate, string.Empty);
    }


    /// <summary>
    /// Fades the current loop out with nothing queued after it. The call is ignored when the source
    /// is not playing or the layer check fails.
    /// </summary>
    public void StopLoop(float fadeRate, string layerName)
    {
        if (source.isPlaying && PassesLayerCheck(layerName))
        {
            currentFadeRate = fadeRate;
            FadingOut = true;
            nextLoop = null;
        }
    }
    //handle fading
    void Update()
    {
        if (FadingOut)
        {
            // Fading continues while the source is audible and playing. After that, either the
            // queued loop starts at full volume, or fading just stops and leaves the source at
            // zero volume until the next PlaySoundLoop resets it.
            if(source.volume > 0 && source.isPlaying)
                source.volume -= Time.deltaTime / currentFadeRate;
            else
            {
                if(nextLoop != null)
                {
                    FadingOut = false;
                    source.volume = 1;
                    source.clip = nextLoop;
                    source.loop = true;
                    source.Play();
                } else
                {
                    FadingOut = false;
                }
                    
            }
        }
    }

}
