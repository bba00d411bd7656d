/*
 * Asset holding a serialized list of name strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrewNameLibrary : ScriptableObject
{
	public List<string> NameList = new List<string>();
}
