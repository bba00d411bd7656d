/*
 * Serializable node-to-child-index map kept as two parallel lists that Unity can serialize:
 * keys[i] pairs with values[i], every change updates both lists together, and keys stay unique
 * because Add rejects duplicates. Lookups are linear searches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LanleVan.Vignette.Graph;
using LanleVan.Vignette.Runtime;
using RENNOTIA.Behavior.Nodes;
using UnityEngine;

namespace RENNOTIA.Behavior
{
	[Serializable]
	public abstract class NodePathBinding<T> : IEnumerable where T : BehaviorNode
	{
		#region Attributes
		[SerializeField]
		protected List<T> keys = new List<T> ();
		[SerializeField]
		protected List<int> values = new List<int> (); 
		#endregion


		#region Properties
		/// <summary>
		/// Both return copies, so changing them leaves the binding untouched.
		/// </summary>
		public T[] Keys { get { return keys.ToArray (); } }
		public int[] Values { get { return values.ToArray (); } }
		#endregion
		
		#region Methods
		public bool ContainsKey (T key) {
			return keys.Contains (key);
		}

		public bool ContainsValue (int value) {
			return values.Contains (value);
		}

		/// <summary>
		/// Returns the index for the passed key
		/// </summary>
		/// <returns>The by key.</returns>
		/// <param name="key">Key.</param>
		/// <exception cref="KeyNotFoundException"></exception>
		public int this[T key] {
			get {
				if (!keys.Contains (key))
					throw new KeyNotFoundException ();

				int index = keys.IndexOf (key);
				return values[index];
			}
		}

		/// <summary>
		/// Reverse lookup: keys [A, B, C] with values [0, 1, 0] and value 0 give [A, C].
		/// </summary>
		public T[] GetAllKeysWithValue(int value) {
			List<T> returnValue = new List<T> ();
			for (int i = 0; i < values.Count; i++) {
				if (values[i] == value)
					returnValue.Add (keys[i]);
			}

			return returnValue.ToArray ();
		}

		/// <summary>
		/// A duplicate key is logged and skipped, so the first index bound to a node is kept.
		/// </summary>
		public void Add (T key, int value) {
			if (keys.Contains (key)) {
				Debug.LogError (string.Format("Collection already contains key '{0}'", key.ToString()));
				return;
			}

			keys.Add (key);
			values.Add (value);
		}

		/// <summary>
		/// A missing key gives index -1, and RemoveAt then throws ArgumentOutOfRangeException.
		/// </summary>
		public void Remove (T key) {
			var index = keys.IndexOf (key);
			keys.RemoveAt (index);
			values.RemoveAt (index);
		}

		/// <summary>
		/// Yields boxed KeyValuePair&lt;T, int&gt; entries in insertion order.
		/// </summary>
		public IEnumerator GetEnumerator () {
			for (int i = 0; i < keys.Count; i++) {
				yield return new KeyValuePair<T, int> ( keys[i], values[i]);
			}
		}


		public void Clear () {
			keys.Clear ();
			values.Clear ();
		}
		#endregion

	}

}
