/*
 * Activate requests a fog-of-war marker that follows the entity's transform; with no
 * FogOfWarManager instance, marker is left unchanged.
 */
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class FOWAgentModule : BaseModule
    {
        public FogOfWarAgentMarker marker;

        public void Activate()
        {
            if(FogOfWarManager.Instance != null)
            {
                marker = FogOfWarManager.Instance.RequestMarker(Entity.transform);
            }
        }
    }
}
