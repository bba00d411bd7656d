// Stand-in for UnityEngine.UI.HorizontalLayoutGroup: before the frame is drawn, its active children stand in a row from its left edge, spacing apart, tops at its top (upper-left alignment; the children keep their sizes).
namespace UnityEngine.UI
{
	public class HorizontalLayoutGroup : EventSystems.UIBehaviour
	{
		public float spacing;

		void LateUpdate()
		{
			if (!(transform is RectTransform box))
				return;
			Vector3 corner = box.TransformPoint(new Vector3(box.rect.xMin, box.rect.yMax));
			float x = corner.x;
			foreach (Transform t in transform)
				if (t.gameObject.activeSelf && t is RectTransform child)
				{
					child.position = new Vector3(x + child.pivot.x * child.sizeDelta.x, corner.y - (1f - child.pivot.y) * child.sizeDelta.y, child.position.z);
					x += child.sizeDelta.x + spacing;
				}
		}
	}
}
