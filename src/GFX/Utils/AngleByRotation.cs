/*
 * Every frame, in the editor as well as in play, this turns a yaw angle into a unit direction on
 * the horizontal plane and writes it to the material's _Direction vector.
 */
using UnityEngine;

namespace RENNOTIA.GFX.Utils
{
    [ExecuteInEditMode]
    public class AngleByRotation : MonoBehaviour
	{
        public Material mat;
        public float angle;

        void Update()
        {
            if (mat == null )
            {
                return;
            }

            // For example, an angle of 90 turns forward (0,0,1) about the up axis to about
            // (1,0,0); the w component written below is 0 because this is a direction, not a
            // point.
            Quaternion rot = Quaternion.AngleAxis(angle, Vector3.up);
            Vector3 dir = Vector3.Normalize(rot * Vector3.forward);
            mat.SetVector("_Direction", new Vector4(dir.x, dir.y, dir.z, 0));
        }
    }
}
