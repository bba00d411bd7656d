/*
 * Plays interface sounds through a pair of audio sources. One-shot clicks go to the first source.
 * Looping tracks alternate between the two: a new loop starts at full volume on one source while
 * Update fades the other out. ActiveSourceLoop records which source holds the current loop. The
 * static current points at the last instance to run Awake.
 */
using UnityEngine;

public class GUIAudioManager : MonoBehaviour
{
    public static GUIAudioManager current;

    [SerializeField]
    private AudioSource[] guiSources;

    /// <summary>
    /// Index, 0 or 1, of the source holding the current loop; Update fades and stops the other
    /// index.
    /// </summary>
    private int ActiveSourceLoop;

    private float currentFadeTime = 0.0f;

    private void Awake()
    {
        current = this;
    }

    public void PlaySound(AudioClip sound)
    {
        guiSources[0].PlayOneShot(sound);
    }

    public void LoopSound(AudioClip sound,float fadeTime)
    {
        //if no source playing, play on source AtSource
        if (!guiSources[0].isPlaying && !guiSources[1].isPlaying)
        {
            if (fadeTime <= 0.0f)
            {
                ActiveSourceLoop = 0;
                guiSources[0].volume = 1.0f;
                guiSources[0].loop = true;
                guiSources[0].clip = sound;
                guiSources[0].Play();
            }
            else
            {
                FadeToSource(sound, fadeTime, 0);
            }
        }
        else if(guiSources[0].isPlaying && ActiveSourceLoop == 0)
        {
            // Source 0 owns the playing loop, so the new clip starts on source 1 and source 0
            // fades out.
            FadeToSource(sound, fadeTime, 1);
        }
        else if(guiSources[1].isPlaying)
        {
            // Source 1 is playing, or source 0 is only fading out, so the new clip returns to
            // source 0.
            FadeToSource(sound, fadeTime, 0);
        }
    }

    private void FadeToSource(AudioClip sound, float fadeTime, int targetSource)
    {
        ActiveSourceLoop = targetSource;
        currentFadeTime = fadeTime;

        guiSources[targetSource].volume = 1.0f;
        guiSources[targetSource].loop = true;
        guiSources[targetSource].clip = sound;
        guiSources[targetSource].Play();
    }

    private void Update()
    {
        if (ActiveSourceLoop == 1)
        {
            if(guiSources[0].volume > 0.0f)
            {
                // Each frame removes deltaTime/fadeTime of volume, so the fade from 1 to 0 lasts
                // about fadeTime seconds; with fadeTime 2 at 60 frames per second that is about
                // 0.0083 per frame.
                guiSources[0].volume -= (Time.deltaTime / currentFadeTime);
            }
            else
            {
                guiSources[0].Stop();
            }
        }
        else if (ActiveSourceLoop == 0)
        {
            if (guiSources[1].volume > 0.0f)
            {
                guiSources[1].volume -= (Time.deltaTime / currentFadeTime);
            }
            else
            {
                guiSources[1].Stop();
            }
        }
    }

    public void StopLoops()
    {
        guiSources[0].Stop();
        guiSources[1].Stop();
    }
}
