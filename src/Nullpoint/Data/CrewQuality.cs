/*
 * Asset describing one crew quality: a negative flag, display text, and a list of modifier and
 * amount pairs. Apply and Remove walk the same pairs in the same order, calling the modifier's
 * Apply or Remove with the stored amount. This lets removing a quality undo what applying it
 * added.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	[CreateAssetMenu(fileName = "NewCrewQuality.asset", menuName = "Nullpoint/Crew Quality", order = 100)]
	public class CrewQuality : ScriptableObject
	{
		[System.Serializable]
		private struct ModifierState
		{
			public CrewModifier Modifier;
			public float Amount;
		}

		[Tooltip("Is this a negative quality (Quirk?)")]
		[SerializeField]
		private bool _negative;
		public bool Negative => _negative;

		[SerializeField]
		private string _displayName;
		public string DisplayName => _displayName;

		[TextArea(2, 10)]
		[SerializeField]
		private string _displayFlavor;
		public string DisplayFlavor => _displayFlavor;

		[SerializeField]
		private ModifierState[] _modifiers;
		
		public void Apply(CompoundEntity crewEntity)
		{
			if (_modifiers == null)
			{
				return;
			}

			for (int i = 0; i < _modifiers.Length; ++i)
			{
				// Entries with no modifier assigned are skipped here and in Remove alike, keeping
				// the two passes symmetric.
				if(_modifiers[i].Modifier)
				{
					_modifiers[i].Modifier.Apply(crewEntity, _modifiers[i].Amount);
				}
			}
		}

		public void Remove(CompoundEntity crewEntity)
		{
			if (_modifiers == null)
			{
				return;
			}

			for (int i = 0; i < _modifiers.Length; ++i)
			{
				if (_modifiers[i].Modifier)
				{
					_modifiers[i].Modifier.Remove(crewEntity, _modifiers[i].Amount);
				}
			}
		}
	}
}
