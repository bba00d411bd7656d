// The survivors the dungeon holds: crew spawn markers whose survivors cower until a crew member recruits them.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public static class Survivors
	{
		public static void Place(List<GameObject> tiles)
		{
		}
	}
}
