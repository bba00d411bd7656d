/*
 * Hands out crew qualities from a weighted deck that is built on first use from the inspector's
 * quality and weight pairs. NextUnique passes the crew's current qualities through to the deck.
 */
using System.Collections.Generic;

using RENNOTIA.Nullpoint.Utilities;

using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	[CreateAssetMenu(fileName = "NewCrewQualityLibrary.asset", menuName = "Nullpoint/Crew Quality Library", order = 100)]
	public class CrewQualityLibrary : ScriptableObject
	{
		[System.Serializable]
		private class CrewQualityLibraryPair : IWeightedPair<CrewQuality>
		{
			[SerializeField]
			private CrewQuality _quality;
			public CrewQuality Value => _quality;

			/// <summary>
			/// The inspector keeps weights between 0.01 and 100, default 1.
			/// </summary>
			[Range(0.01f, 100.0f)]
			[SerializeField]
			private float _weight = 1.0f;
			public float Weight => _weight;
		}

		[SerializeField]
		private CrewQualityLibraryPair[] _qualityWeights;

		private Deck<CrewQuality> _deck;

		public CrewQuality NextUnique(List<CrewQuality> current)
		{
			if(_deck == null)
			{
				_deck = new Deck<CrewQuality>(_qualityWeights, 10);
			}
			return _deck.NextUnique(current);
		}

		/// <summary>
		/// Dropping the deck after inspector edits makes the next NextUnique rebuild it from the
		/// new weights.
		/// </summary>
		public void OnValidate()
		{
			_deck = null;
		}
	}
}
