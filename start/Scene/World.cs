// The world's fixtures: doors, notes, chests, switches, the crew ship, zones and triggers.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static class World
	{
		public static void Place(List<GameObject> tiles)
		{
		}
	}
}
