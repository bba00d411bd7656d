/*
 * Serializable holder for one numbered crew group: a private list of Selectable units, copied from
 * the selection it was built with. CrewManager.FormGroup creates these, and GetGroup reads them
 * back through Collection.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

using RENNOTIA.Nullpoint.SimpleSelect;

namespace RENNOTIA.Nullpoint.Managers
{
	[Serializable]
	public class CrewGroupBinding
	{
		// Methods.
		
		// Public Methods.

		public CrewGroupBinding(Selectable[] selection)
		{
			// Reading selection.Length means a null selection throws here; FormGroup filters out
			// null and empty selections before constructing.
			Debug.Log("Creating new group with " + selection.Length + " selected units.");
			
			collection = new List<Selectable>(selection);
		}
		
		// Properties.

		public Selectable[] Collection
		{
			get {
				// Every read returns a new array, so callers cannot change the stored group.
				return collection.ToArray();
			}
		}
		
		// Fields.
		
		// Private Fields.
		
		private List<Selectable> collection;
	}
}
