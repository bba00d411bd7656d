using UnityEngine;
using UnityEngine.EventSystems;

namespace RENNOTIA.Nullpoint.UI
{
	/// <summary>
	/// DragAnchor
	/// 
	/// This is a component to allow for draggables to be carried
	/// to another parent if needed. You only need to physically
	/// set one up, then ask that any draggables use this static
	/// class to retrieve the gameobject reference for the anchor.
	/// </summary>
	public class DragAnchor : MonoBehaviour
	{
		void Start()
		{
			Draggable.SetDragAnchor(this);
		}
	}
}
