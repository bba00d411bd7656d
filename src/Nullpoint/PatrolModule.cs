/*
 * Holds a looping list of patrol points and a cursor into it. Initialize copies the points and
 * resets the cursor, GetNewDestination advances and wraps, and gizmos draw the closed loop in play
 * mode. Members that read the list assume Initialize has run with a non-null array.
 */
using UnityEngine;
using RENNOTIA.Behavior;
using System.Collections.Generic;
using System;

namespace RENNOTIA.Nullpoint
{
	public class PatrolModule : MonoBehaviour 
    {
        #region Fields
		private bool isInitialized;
        private List<Vector3> destinations;
        private int currentDestinationIndex;

		public bool visualizePatrolPath = true;
        public float minDistance = 5f;
        public float maxDistance = 15f;
        public int patrolNodeCount = 3;
        #endregion
        #region Backing Fields
		public bool IsInitialized { get { return isInitialized; } }
        public int CurrentDestinationIndex { get { return currentDestinationIndex; } }
        public Vector3 CurrentDestination { get { return destinations[currentDestinationIndex]; } }
        #endregion

        public void Initialize(params Vector3[] destinations)
        {
            // A null array leaves the module uninitialized and any earlier list untouched. An
            // empty array marks it initialized with no points, and then CurrentDestination throws.
            if(destinations != null)
            {
                this.destinations = new List<Vector3>(destinations);
                currentDestinationIndex = 0;
                isInitialized = true;
            }
        }

        public Vector3 GetNewDestination()
        {
            // Advances with wrap-around; with three points the index goes 0, 1, 2, 0.
            currentDestinationIndex++;

            if (currentDestinationIndex >= destinations.Count)
            { currentDestinationIndex = 0; }

            return CurrentDestination;
        }

        public void AddDestination(Vector3 pos)
        {
            destinations.Add(pos);
        }

        public void ReplaceCurrentDestination(Vector3 pos)
        {
            destinations[currentDestinationIndex] = pos;
        }

        void OnDrawGizmos()
        {
            if (visualizePatrolPath && Application.isPlaying && destinations != null && destinations.Count >= 1)
            {
                for (int i = 0; i < destinations.Count; i++) 
                {
					// The current point is drawn yellow, the first point blue unless it is
					// current, and the rest in yellow with every channel, alpha included, halved.
					if(i == currentDestinationIndex)
					{ Gizmos.color = Color.yellow; }
					else if(i == 0)
					{ Gizmos.color = Color.blue; }
					else
					{ Gizmos.color = Color.yellow / 2; }

                    Gizmos.DrawSphere(destinations[i], 0.5f);

                    Gizmos.color = Color.yellow;
                    // Each point links to the previous one, and point 0 links to the last, which
                    // closes the loop. A single point draws a zero-length line to itself.
                    int prevIndex = i - 1;

                    if (prevIndex < 0)
                    {
                        prevIndex = destinations.Count - 1;
                    }

                    Gizmos.DrawLine(destinations[i], destinations[prevIndex]);
				}
			}
        }
    }
}
