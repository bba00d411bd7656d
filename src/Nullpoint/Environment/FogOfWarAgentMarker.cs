/*
 * Keeps a fog-of-war reveal quad under its target on the fog plane and animates the quad's size on
 * request. FogOfWarManager.Instance must exist before Awake, because the starting scale and the
 * plane height come from it.
 */
using System.Collections;
using UnityEngine;
using RENNOTIA.Nullpoint.Managers;

namespace RENNOTIA.Nullpoint.Environment
{
    public class FogOfWarAgentMarker : MonoBehaviour
    {
        public Transform target;
        Renderer quad;

        void Awake()
        {
            quad = GetComponentInChildren<Renderer>();
            // The quad is scaled to a diameter of twice the manager's radius.
            quad.transform.localScale = 2f * FogOfWarManager.Instance.radius * Vector3.one;
        }

        void LateUpdate()
        {
            // Only x and z follow the target; y stays pinned to the fog plane height.
            transform.position = new Vector3(target.position.x, FogOfWarManager.Instance.fogPlaneHeight, target.position.z);
            transform.rotation = target.rotation;
        }

        public void Scale( float target, float scaleRate)
        {
            // Stopping earlier coroutines ensures that only one scale animation drives the quad at
            // a time.
            StopAllCoroutines();
            StartCoroutine(ScaleRoutine(target, scaleRate));
        }

        IEnumerator ScaleRoutine(float target, float scaleRate)
        {
            float scale = quad.transform.localScale.x;
            while (Mathf.Abs(target - scale) > 0.01f)
            {
                // Each frame closes a share of the remaining gap: going from 10 toward 20 at rate
                // 5 with 0.02 s frames, the scale becomes 11, then 11.9, and so on until it is
                // within 0.01, after which it is set exactly.
                scale = Mathf.Lerp(scale, target, scaleRate * Time.deltaTime);
                quad.transform.localScale = Vector3.one * scale;
                yield return null;
            }
            quad.transform.localScale = Vector3.one * target;
        }
    }
}
