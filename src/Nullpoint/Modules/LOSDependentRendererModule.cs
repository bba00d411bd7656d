/*
 * Turns all child renderers on or off from Entity.SeenByLayers(visibilityMask), rechecking on each
 * VisibilityUpdated event while subscribed. Disable leaves the renderers as they are; ForceDisable
 * also switches every one back on.
 */
namespace RENNOTIA.Nullpoint.Modules
{
    using UnityEngine;

    [RequireComponent(typeof(VisibleEntity))]
    public class LOSDependentRendererModule : BaseModule<VisibleEntity>
    {
        [EnumFlags]
        public Visibility visibilityMask;

        private Renderer[] renderers;

        public bool IsEnabled { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            // Renderers are gathered once here, so ones added later are never toggled.
            renderers = GetComponentsInChildren<Renderer>();
            Enable();
        }

        public void Enable()
        {
            IsEnabled = true;
            Entity.VisibilityUpdated += OnVisibilityUpdated;
            // Applies the current visibility now instead of waiting for the next event.
            OnVisibilityUpdated(Entity.VisibilityCount);
        }

        public void Disable()
        {
            IsEnabled = false;
            Entity.VisibilityUpdated -= OnVisibilityUpdated;
        }

        public void ForceDisable()
        {
            Disable();
            for (int i = 0; i < renderers.Length; ++i) renderers[i].enabled = true;
        }

        private void OnVisibilityUpdated(int visibilityCount)
        {
            bool isSeen = Entity.SeenByLayers(visibilityMask);
            for (int i = 0; i < renderers.Length; ++i) renderers[i].enabled = isSeen;
        }
    }
}
