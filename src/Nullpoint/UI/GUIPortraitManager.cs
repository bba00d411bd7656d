/*
 * Creates portrait widgets for entities under a shared container and keeps a list of them so a
 * portrait can be removed per entity.
 */
using UnityEngine;
using System.Collections.Generic;

namespace RENNOTIA.Nullpoint.UI
{
	public class GUIPortraitManager : MonoBehaviour
	{
		public GameObject PortraitPrefab;
		public GameObject PortraitContainer;

		List<PortraitController> Portraits = new List<PortraitController>();

		public PortraitController GeneratePortrait(CompoundEntity entity)
		{
			GameObject newPortrait = Instantiate(PortraitPrefab);
			newPortrait.transform.SetParent(PortraitContainer.transform);
			PortraitController newPortraitController = newPortrait.GetComponent<PortraitController>();
			if (newPortraitController == null)
			{
				Debug.LogError("Invalid Portrait Prefab Entity.");
				// A prefab without a PortraitController yields null, and nothing is added to the
				// list.
				return null;
			}
			newPortraitController.myCrewEntity = entity;
			newPortraitController.Initialize();

			Portraits.Add(newPortraitController);

			return newPortraitController;
		}

		public void ClearPortrait(CompoundEntity entity)
		{
			foreach (PortraitController portrait in Portraits)
			{
				if(portrait.myCrewEntity == entity)
				{
					// Returning straight after Remove stops the foreach from continuing over the
					// modified list; only the first matching portrait is cleared.
					Portraits.Remove(portrait);
					portrait.CleanUp();
					return;
				}
			}
		}
	}
}
