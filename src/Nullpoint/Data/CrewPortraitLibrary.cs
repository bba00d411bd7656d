/*
 * Asset listing male and female portraits. Each portrait pairs a sprite with beard and hair
 * objects and a skin tone that defaults to olive.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public class CrewPortraitLibrary : ScriptableObject
	{
		public List<PortraitObject> PortraitList_Male = new List<PortraitObject>();
		public List<PortraitObject> PortraitList_Female = new List<PortraitObject>();
	}

	[System.Serializable]
	public class PortraitObject
	{
		public Sprite sprite;
		public GameObject Beard;
		public GameObject Hair;
		public SkinToneType SkinTone = SkinToneType.olive;
	}
}
