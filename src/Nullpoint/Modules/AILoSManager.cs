/*
 * Line-of-sight manager variant that requires a SphereCollider and adds no members.
 */
using UnityEngine;
using RENNOTIA.Nullpoint;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(SphereCollider))]
    public class AILoSManager : LoSManager
    {

    }
}
