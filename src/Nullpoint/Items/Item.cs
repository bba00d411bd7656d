/*
 * Item holds the shared, asset-level data of an item as a ScriptableObject: its icons, name,
 * flavor text, sounds and pickup prefab. Each subclass supplies a factory for the default
 * per-instance ItemState.
 */
using RENNOTIA.Nullpoint.Actions;
using RENNOTIA.Nullpoint.Inventory;
using UnityEngine;

public class ItemInfo
{
    public string itemName;
}

namespace RENNOTIA.Nullpoint.Items
{
    public abstract class Item : ScriptableObject
    {
        public Sprite Icon;
        public Sprite LargeIcon;
        public string Name;
        [TextArea(3, 10)]
        public string Flavor;
        public AudioClip EquipSFX;
        public AudioClip UseSFX;
        public AudioClip BrokenSFX;
        [Tooltip("The prefab that represents the representation of this item.")]
        public GameObject pickupPrefabAsset;
        [Tooltip("Whether or not this item can be dropped on the ground")]
        public bool CannotDrop;
        
        public abstract ItemState GenerateDefaultItemState();
    }
}
