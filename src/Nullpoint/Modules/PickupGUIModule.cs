/*
 * Creates a pickup's GUI from a prefab under a mount transform and labels it with the item's name.
 * Equip hides the GUI and Drop shows it again. Its mouse-over highlight follows the EventSystem's
 * pointer enter and exit callbacks on this object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using RENNOTIA.Nullpoint.Environment;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Modules
{
    [RequireComponent(typeof (PickupIEO))]
    public class PickupGUIModule : BaseModule<PickupIEO>,
        IPointerEnterHandler,
        IPointerExitHandler
    {

        [SerializeField] private Transform GUIMountRef;
        [SerializeField] private GameObject GUIPrefab;

        private PickupGUIController refPickupController;

        public void Equip()
        {
            refPickupController.Show(false);
        }

        public void Drop()
        {
            refPickupController.Show(true);
        }

        protected override void Awake()
        {
            base.Awake();

            // A missing prefab, or one without a PickupGUIController, stops setup before anything
            // is instantiated, so refPickupController stays unset.
            if (GUIPrefab == null || GUIPrefab.GetComponent<PickupGUIController>() == null)
            {
                Debug.LogError("No GUI Prefab assigned, or an illegal prefab is assigned.", this);
                return;
            }

            GameObject go = Instantiate(GUIPrefab) ;
            refPickupController = go.GetComponent<PickupGUIController>();
            refPickupController.IEOReference = Entity;

            // With worldPositionStays false, the GUI keeps its prefab-local position and rotation
            // relative to GUIMountRef.
            refPickupController.transform.SetParent(GUIMountRef, false);
            refPickupController.SetNameTag(ScrapeItemName());
            refPickupController.Initialize();
        }
        
        private string ScrapeItemName()
        {
            // A pickup without an item logs an error and passes a null name tag on to SetNameTag.
            if (Entity.Item == null)
            {
                Debug.LogError("Attempting to scrape item name, but item is null.", this);
                return null;
            }

            return Entity.Item.Name;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            refPickupController.SetMouseOverVisible(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            refPickupController.SetMouseOverVisible(false);
        }
    }
}
