/*
 * Serializable quad vertex data: four positions and four texture coordinates in bl, br, tr, tl
 * order. Default texcoords run from (0,0) at bottom left counter-clockwise to (0,1) at top left.
 */
using UnityEngine;

namespace RENNOTIA.GFX
{
    /// <summary>
    /// A quad with Vector3 SV_Position and Vector2 Position.
    /// </summary>
    [System.Serializable]
    public struct Quad
    {
        public QuadSVPosition position;
        public QuadTexcoords texcoords;

        /// <summary>
        /// Every corner gets y 0 because each center.y cancels out; x and z span the bounds.
        /// Example: center (1, 2, 3) and extents (0.5, 1, 2) give bl (0.5, 0, 1), br (1.5, 0, 1),
        /// tr (1.5, 0, 5), tl (0.5, 0, 5).
        /// </summary>
        public Quad(Bounds bounds) {
            position = new QuadSVPosition();
            position.bl = bounds.center - new Vector3(bounds.extents.x, bounds.center.y, bounds.extents.z);
            position.br = bounds.center + new Vector3(bounds.extents.x, -bounds.center.y, -bounds.extents.z);
            position.tr = bounds.center + new Vector3(bounds.extents.x, -bounds.center.y, bounds.extents.z);
            position.tl = bounds.center + new Vector3(-bounds.extents.x, -bounds.center.y, bounds.extents.z);

            texcoords = QuadTexcoords.Default;
        }
    }

    /// <summary>
    /// Quad vertices with x,y of -1 to 1
    /// </summary>
    [System.Serializable]
    public struct QuadSVPosition
    {
        /// <summary>
        /// Field order bl, br, tr, tl matches QuadTexcoords, so corner names pair up one to one.
        /// </summary>
        public Vector3 bl, br, tr, tl;
        public QuadSVPosition(Vector3 bl, Vector3 br, Vector3 tr, Vector3 tl)
        {
            this.bl = bl;
            this.br = br;
            this.tr = tr;
            this.tl = tl;
        }
    }

    /// <summary>
    /// Quad vertices with x,y of 0 to 1
    /// </summary>
    [System.Serializable]
    public struct QuadTexcoords
    {
        public Vector2 bl, br, tr, tl;

        public QuadTexcoords(Vector2 bl, Vector2 br, Vector2 tr, Vector2 tl)
        {
            this.bl = bl;
            this.br = br;
            this.tr = tr;
            this.tl = tl;
        }

        public static QuadTexcoords Default { get { return new QuadTexcoords(new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1)); } }
    }
}
