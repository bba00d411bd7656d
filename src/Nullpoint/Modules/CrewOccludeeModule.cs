/*
 * Holds a crew entity's occluded and on-screen flags and adds it to or removes it from
 * CrewOcclusionManager tracking; crew acquisition calls Register and Unregister.
 */
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    public class CrewOccludeeModule : BaseModule<CompoundEntity>
    {
        public bool occluded;
        public bool onScreen;

        protected override void Awake()
        {
            Entity = GetComponentInParent<CompoundEntity>();
        }

        public void Register()
        {
            CrewOcclusionManager.Instance.TrackCrew(this);
        }

        public void Unregister()
        {
            CrewOcclusionManager.Instance.StopTracking(this);
        }
    }
}
