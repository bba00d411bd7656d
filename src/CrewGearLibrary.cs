/*
 * Asset holding a serialized list of gear prefab objects.
 */
using RENNOTIA.Nullpoint.Environment;
using System.Collections.Generic;
using UnityEngine;

public class CrewGearLibrary : ScriptableObject
{
	public List<GameObject> Gear = new List<GameObject>();
}
