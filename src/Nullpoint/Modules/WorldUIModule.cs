/*
 * Passes pointer events on a world entity to the cursor and click systems. Entering claims the
 * cursor for this transform with its CursorType, exiting or disabling releases it, and clicks go
 * to the crew input controller. _entered records whether this object claimed the cursor, so it is
 * released only if claimed and only once.
 */
using RENNOTIA.Nullpoint.Managers;
using UnityEngine.EventSystems;
using UnityEngine;
using RENNOTIA.Nullpoint.Inventory;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof(VisibleEntity))]
    public class WorldUIModule : BaseModule<VisibleEntity>, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public CursorManager.CursorType Cursor;

        /// <summary>
        /// Captured in Awake. On exit, a changed layer is reported as a target disable rather than
        /// a plain exit.
        /// </summary>
        private int _initialLayer;
        private bool _entered;

        protected override void Awake()
        {
            base.Awake();
            _initialLayer = gameObject.layer;
        }

        void OnEnable()
        {
            NullpointInputModule.Instance.ForceActivationThisFrame();
        }

        void OnDisable()
        {
            if(_entered)
            {
                _entered = false;
				CursorManager.current.OnTargetDisable(transform);
            }
        }

        #region IPointerEnterHandler Members

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The cursor is claimed only in the primary state. Otherwise _entered stays false, and
            // exit and disable do nothing.
            if(CursorManager.current.state != CursorManager.State.Primary)
            {
                return;// Not our place to change the cursor atm.
            }

            _entered = true;
            CursorManager.current.OnPointerEnter(transform, Cursor);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if(_entered)
            {
                _entered = false;
                if(gameObject.layer != _initialLayer)
                {
                    CursorManager.current.OnTargetDisable(transform);
                }
                else
                {
                    CursorManager.current.OnPointerExit(transform, eventData.position);
                }
            }
        }

        #endregion

        #region IPointerClickHandler Members

        public void OnPointerClick(PointerEventData eventData)
        {
            CrewInputController.current.OnClickInteract(Cursor);
        }

        #endregion
    }
}
