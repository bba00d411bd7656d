/*
 * Turns the object every frame, after other movement, so it faces along the main camera's view.
 * Sprites therefore stay flat toward the screen, and FlipFacingDirection makes them face the other
 * way.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Core;

namespace RENNOTIA.Nullpoint.Environment {
    public class BillboardToCamera : MonoBehaviour {

        public bool FlipFacingDirection;

        private Camera mainCam;

        // Use this for initialization
        void Start()
        {
            mainCam = GameManager.current.MainCam;
        }

        // Update is called once per frame
        void LateUpdate()
        {
            Vector3 adjust = Vector3.back;
            if (FlipFacingDirection)
            {
                adjust = Vector3.forward;
            }
            // Looks at a point one unit along the camera's rotated back (or forward) axis and uses
            // the camera's up vector, so the object never rolls relative to the screen.
            transform.LookAt(transform.position + mainCam.transform.rotation * adjust,
            mainCam.transform.rotation * Vector3.up);
        }
    }
}
