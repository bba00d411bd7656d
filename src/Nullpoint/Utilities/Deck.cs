/*
 * A shuffle bag of weighted values. Each value gets cards in proportion to its weight (at least
 * one), about deckSize cards in all. Drawing takes a random card out of the deck, so every value
 * comes up within one deck; an empty deck is filled again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Utilities
{
	public class Deck<T>
	{
		private readonly IWeightedPair<T>[] _pairs;
		private readonly int _deckSize;
		private readonly List<T> _cards = new List<T>();

		public Deck(IWeightedPair<T>[] pairs, int deckSize)
		{
			_pairs = pairs;
			_deckSize = deckSize;
		}

		/// <summary>
		/// Draws a card whose value is not in exclude; default(T) when no value qualifies.
		/// </summary>
		public T NextUnique(List<T> exclude)
		{
			T card;
			if (TryDraw(exclude, out card))
			{
				return card;
			}
			// Nothing left in this deck fits: start a fresh one.
			Fill();
			TryDraw(exclude, out card);
			return card;
		}

		private bool TryDraw(List<T> exclude, out T card)
		{
			List<int> candidates = new List<int>();
			for (int i = 0; i < _cards.Count; i++)
			{
				if (exclude == null || !exclude.Contains(_cards[i]))
				{
					candidates.Add(i);
				}
			}

			if (candidates.Count == 0)
			{
				card = default(T);
				return false;
			}

			int index = candidates[Random.Range(0, candidates.Count)];
			card = _cards[index];
			_cards.RemoveAt(index);
			return true;
		}

		private void Fill()
		{
			_cards.Clear();

			float totalWeight = 0.0f;
			for (int i = 0; i < _pairs.Length; i++)
			{
				totalWeight += _pairs[i].Weight;
			}

			for (int i = 0; i < _pairs.Length; i++)
			{
				int count = Mathf.Max(1, Mathf.RoundToInt(_deckSize * _pairs[i].Weight / totalWeight));
				for (int j = 0; j < count; j++)
				{
					_cards.Add(_pairs[i].Value);
				}
			}
		}
	}
}
