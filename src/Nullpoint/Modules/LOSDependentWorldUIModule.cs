/*
 * Enables this world-UI component only while Entity.SeenByLayers(visibilityMask) is true, checking
 * once in Awake and again on each VisibilityUpdated event.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using UnityEngine;

    [RequireComponent(typeof(VisibleEntity))]
    public class LOSDependentWorldUIModule : WorldUIModule
    {
        [EnumFlags]
        public Visibility visibilityMask;

        protected override void Awake()
        {
            base.Awake();
            Entity.VisibilityUpdated += OnVisibilityUpdated;
            OnVisibilityUpdated(Entity.VisibilityCount);
        }
        
        private void OnVisibilityUpdated(int visibilityCount)
        {
            base.enabled = Entity.SeenByLayers(visibilityMask);
        }
    }
}
