/*
 * Shows one crew member's portrait, editable name, level, perks and quirks, and writes valid name
 * edits back to the entity's stats. SetEntity fills each view field that is assigned. SetName
 * checks the new name, switches the invalid-name marker and raises SurvivorNameValid with the
 * result.
 */
using RENNOTIA.Nullpoint.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RENNOTIA.Nullpoint.UI
{
	[System.Serializable]
	public class SurvivorNameValid : UnityEvent<bool> { }
	
	public class SurvivorDetailUI : UIBehaviour
	{
		private const string PERKS_COLOR = "#00ff00ff";
		private const string QUIRKS_COLOR = "#ff0000ff";
		
		[SerializeField] private Image _portrait = default;
		[SerializeField] private InputField _input;
		[SerializeField] private GameObject _nameValid = default;
		[SerializeField] private Text _level;
		[SerializeField] private Text _perks = default;
		[SerializeField] private Text _quirks = default;

		public SurvivorNameValid SurvivorNameValid = new SurvivorNameValid();
		
		private CompoundEntity _crewEntity;
		private System.Text.StringBuilder _stringBuilder =  new System.Text.StringBuilder();
		
		public void SetEntity(CompoundEntity crewEntity)
		{
			_crewEntity = crewEntity;
			if(_crewEntity != null && _crewEntity.stats != null)
			{
				if(_portrait)
				{
					_portrait.overrideSprite = _crewEntity.stats.Portrait.sprite;
				}
				if(_input)
				{
					_input.text = _crewEntity.stats.Name;
				}
				if(_nameValid)
				{
					_nameValid.SetActive(!IsNameValid(_crewEntity.stats.Name));
				}
				if(_level)
				{
					_level.text = $"Level {_crewEntity.stats.Level}";
				}
				if(_perks)
				{
					_perks.text = GetQualityText(_crewEntity.stats.Perks, PERKS_COLOR);
				}
				if(_quirks)
				{
					_quirks.text = GetQualityText(_crewEntity.stats.Quirks, QUIRKS_COLOR);
				}
			}
		}

		public void SelectNameInput()
		{
			_input.Select();
		}
		
		private static bool IsNameValid(string newName)
		{
			return !string.IsNullOrEmpty(newName);
		}

		/// <summary>
		/// Only non-empty names are stored. An empty or null name leaves the old one in place, but
		/// still shows the marker and reports false.
		/// </summary>
		public void SetName(string newName)
		{
			var valid = IsNameValid(newName);
			
			if(valid && _crewEntity != null && _crewEntity.stats != null)
			{
				_crewEntity.stats.Name = newName;
			}
			
			if(_nameValid)
			{
				_nameValid.SetActive(!valid);
			}
			
			SurvivorNameValid.Invoke(valid);
		}

		/// <summary>
		/// Builds rich text in which each quality's name is a bold, coloured size-14 header with
		/// its flavor text on the next line, and each entry after the first starts on a new line.
		/// An empty list gives an empty string. Setting Length to 0 lets perks and quirks reuse the
		/// same builder.
		/// </summary>
		private string GetQualityText(System.Collections.Generic.List<CrewQuality> qualities, string headerColor)
		{
			_stringBuilder.Length = 0;
			for (int i = 0; i < qualities.Count; i++)
			{
				var crewQuality = qualities[i];
				if(i > 0)
				{
					_stringBuilder.AppendLine();
				}
				_stringBuilder.AppendFormat("<size=14><b><color={0}>{1}</color></b></size>\n{2}", headerColor, crewQuality.DisplayName, crewQuality.DisplayFlavor);
			}

			return _stringBuilder.ToString();
		}
	}
}
