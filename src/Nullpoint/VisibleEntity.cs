using System.Collections.Generic;
using RENNOTIA.Nullpoint.Modules;
using RENNOTIA.Nullpoint.Debugging;
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
	/// <summary>
	/// Base class required for any Entity to receive targeting updates from the combat module.
	/// </summary>

	public abstract class VisibleEntity : MonoBehaviour
	{
		/// <summary>
		/// When invoked, VisibleEntity will be removed from the LOS system COMPLETELY.
		/// </summary>
		public static Action<VisibleEntity> ForceRemovedFromLOS;
		
		/// <summary>
		/// Optional style used to format the entity's name as rich text.
		/// </summary>
		public DebugStyleToken nameStyleToken;

		#region Visibility Properties
		/// <summary>
		/// The entity's name, formatted with the name style token if one is set.
		/// </summary>
		public string RichTextName
		{
			get
			{
				return nameStyleToken == null ? name : nameStyleToken.GetString(name);
			}
		}

		public static Visibility Invisible
		{
			get
			{
				return (Visibility)(-1);
			}
		}

		public Visibility VisibilityLayer
		{
			get
			{
				return visibilityLayer;
			}
		}

		public int VisibilityCount
		{
			get
			{
				return visibilityCount;
			}
		}

		[SerializeField] private Visibility visibilityLayer = VisibleEntity.Invisible;

		/// <summary>
		/// How many LoSManagers have seen this entity. Primarily for deletion.
		/// </summary>
		protected int visibilityCount = 0;

		/// <summary>
		/// The LoS Managers that have added us to their LoSItems. Primarily for deletion.
		/// </summary>
		protected List<LoSManager> thingsThatSeeMe = new List<LoSManager>();

		/// <summary>
		/// Invoked with the updated visiblityCount whenever a LoSManager adds visible Entity to it's LoSItems.
		/// </summary>
		public Action<int> VisibilityUpdated;
		#endregion Visibility Properties

		#region Entity's Position
		/// <summary>
		/// The Entity's transform where it is targeted, only needed to be specified for Entities where the
		/// transform is not at the desired position to aim at, such as ground based vehicles.
		/// </summary>
		public virtual Transform TargetingPosition
		{
			get
			{
				return transform;
			}
		}

		/// <summary>
		/// Returns the Entity's center transform.
		/// </summary>
		public virtual Transform Position
		{
			get
			{
				return transform;
			}
		}
		#endregion Entity's Position

		#region Public Vars/Refs
		[HideInInspector]
		public WorldUIModule worldUI;
		#endregion Public Vars/Refs

		#region Awake/Destroy
		protected virtual void Awake()
		{
			worldUI = GetComponent<WorldUIModule>();

			if(GetComponentInChildren<Rigidbody>() == null)
			{
				Debug.LogError(name + " is a VisibleEntity that requires a Rigidbody in order to be perceived by the LOS system.", this);
				gameObject.SetActive(false);
			}
		}

		
		#endregion Awake/Destroy

		/// <summary>
		/// Changes the visibility layer of this object. This will change the labeling above the target.
		/// </summary>
		/// <param name="visibility">The new Visibility layer of this object.</param>
		public virtual void ChangeVisibilityLayer(Visibility visibility)
		{
			visibilityLayer = visibility;
		}

		public bool EvaluateMask(Visibility mask)
		{
			//True if the mask shares at least one flag with our visibility layer.
			return ((mask & visibilityLayer) == 0) ? false : true;
		}

		#region Visibility Acquistion
		/// <summary>
		/// Does the work of adding this entity to the LoSManager's LoSItems in response.
		/// This is broken out so it can be easily overriden to implement a framewise
		/// LOS system.
		/// </summary>
		/// <param name="los">The LoSManager acquiring this entity.</param>
		/// <returns>Returns the entity that was acquired for reference.</returns>
		public virtual VisibleEntity AcquiredByLOS(LoSManager los)
		{
			thingsThatSeeMe.Add(los);
            
			visibilityCount += 1;

			if (VisibilityUpdated != null)
			{
				VisibilityUpdated(visibilityCount);
			}
                 
			return this;
		}

		/// <summary>
		/// Does the work of removing this entity to the LoSManager's LoSItems in response.
		/// This is broken out so it can be easily overriden to implement a framewise
		/// LOS system.
		/// </summary>
		/// <param name="los">The LoSManager relinquishing visiablity of this entity.</param>
		/// <returns>Returns the entity to relinquish visibility of for reference.</returns>
		public virtual VisibleEntity RelinquishedByLOS(LoSManager los)
		{

			if (visibilityCount == 0)
			{
				Debug.LogError(string.Format("Visibility count is already 0, however {0} '{1}' is attempting to relinquish vision of VisibleEntity '{2}'",
					                         los.GetType(),
					                         los.name,
					                         name
					             ), this
				);
				return this;
			}

			thingsThatSeeMe.Remove(los);
			visibilityCount -= 1;

			if (VisibilityUpdated != null)
			{
				VisibilityUpdated(visibilityCount);
			}

			return this;
		}

		/// <summary>
		/// Returns whether any LoSManager that sees this entity belongs to an entity matching the mask.
		/// </summary>
		/// <returns><c>true</c>, if seen by layers, <c>false</c> otherwise.</returns>
		public bool SeenByLayers(Visibility mask)
		{
			for (int i = 0; i < thingsThatSeeMe.Count; i++)
			{
				if (thingsThatSeeMe[i].Entity.EvaluateMask(mask))
				{
					return true;
				}
			}
			return false; 
		}

		/// <summary>
		/// Removes this entity from the LoS system. Targets are not preserved and this
		/// WILL mess with game logic.
		/// </summary>
		public virtual void RemoveFromAllLOS()
		{
			for (int i = 0; i < thingsThatSeeMe.Count;  i++)
			{	
				thingsThatSeeMe[i].ForceLoseSight(this);
			}
			thingsThatSeeMe.Clear();

			visibilityCount = 0;

			if (ForceRemovedFromLOS != null)
			{
				ForceRemovedFromLOS(this);
			}

			if (VisibilityUpdated != null)
			{
				VisibilityUpdated(0);
			}
		}
		#endregion Visibility Acquisition
	}
}
