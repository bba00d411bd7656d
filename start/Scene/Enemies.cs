// The enemies: their prefab with its behaviour graph built in code, and the markers that spawn them.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static class Enemies
	{
		public static void Place(List<GameObject> tiles)
		{
		}
	}
}
