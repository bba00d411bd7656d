/*
 * Looks up the RtsCamera on the same object at start and disables this component when none is
 * found, so Update stops being called.
 */
using UnityEngine;

[AddComponentMenu("Camera-Control/RtsCamera-RtsEffectsUpdater")]
public class RtsEffectsUpdater : MonoBehaviour
{
    RtsCamera _ohCam;

    void Start()
    {
        _ohCam = GetComponent<RtsCamera>();
        if (_ohCam == null)
        {
            enabled = false;
        }
    }

    void Update()
    {
        if (_ohCam == null)
        {
            return;
        }
    }
}
