// The items (ammo, medkit) as data assets, their pickups and the markers that spawn them.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static class Items
	{
		public static void Place(List<GameObject> tiles)
		{
		}
	}
}
