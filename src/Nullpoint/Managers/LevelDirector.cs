using System.Collections.Generic;
using UnityEngine;

using RENNOTIA.Nullpoint.Core;
using RENNOTIA.Nullpoint.Data;
using RENNOTIA.Nullpoint.UI;

namespace RENNOTIA.Nullpoint.Managers
{
	/// <summary>
	/// The LevelDirector is used to communicate events or state to Unity Events (UnityActions).
	/// 
	/// This is used to process high level data or process events that can be externally subscribed to. (IE: GUI for Enemy Count, Vault Transfer %)
	/// 
	/// </summary>
	public class LevelDirector : MonoBehaviour
	{
		// Ctor.

		// Method.

		// Unity Methods.
		private void Awake()
		{
			if (_instance && _instance != this)
			{
				throw new System.Exception("Singleton Error.");
			}

			_instance = this;
			SpawnTokens = new List<SpawnerToken>();
		}
		
		// Public Methods.
		
		/// <summary>
		/// This method resets the map progress to 0.0% as well as the active enemies to 0.
		/// 
		/// </summary>
		public void RefreshMap()
		{
			CurrentMapProgress = 0.0f;

			CurrentActiveEnemies = 0;
		}
		
		/// <summary>
		/// This method finalizes the level and sets the gui to whatever end state is necessary.
		/// 
		/// An example would be to switch from the Play state to the the Success Menu state.
		/// </summary>
		public void CompleteLevel()
		{
			levelGenerator.Clear();

			MenuGUIManager.current.InitializeSuccessScreen();
		}

		public void UpdateSurvivingCrew(List<CompoundEntity> survivors)
		{
			survivingCrew = survivors;
		}

		public void UpdateCasualties(string deceasedName)
		{
			casualties.Add(deceasedName);
		}

		public void UpdateCurrentActiveEnemies(int amount)
		{
			CurrentActiveEnemies += amount;
		}

		public void AddLostCrew(CompoundEntity entity)
		{
			if (!lostCrew.Contains(entity))
			{
				lostCrew.Add(entity);
			}
		}

		public void RemoveLostCrew(CompoundEntity entity)
		{
			lostCrew.Remove(entity);
		}
		
		public bool IsNameUnique(string name)
		{
			for (int i = 0; i < lostCrew.Count; i++)
			{
				if (lostCrew[i] != null && lostCrew[i].stats != null)
				{
					if (lostCrew[i].stats.Name == name)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		public bool IsPortraitUnique(PortraitObject portrait)
		{
			for (int i = 0; i < lostCrew.Count; i++)
			{
				if (lostCrew[i] != null && lostCrew[i].stats != null)
				{
					if (lostCrew[i].stats.Portrait == portrait)
					{
						return false;
					}
				}
			}
			return true;
		}
		
		public void LogMapProgress(float progress)
		{
			if (progress > CurrentMapProgress)
			{
				CurrentMapProgress = progress;
			}
		}
		
		public void LogSpawn(SpawnerToken token)
		{
			if (!SpawnTokens.Contains(token))
			{
				SpawnTokens.Add(token);
			}
			
			token.timesGenerated++;
		}
		
		void OnGUI()
		{
			if (debugInfo == false)
			{
				return;
			}

			GUILayout.BeginArea(new Rect(Screen.width - 300, 0, 300, 150), GUI.skin.box);

			GUILayout.Label("Current Map Progress: " + CurrentMapProgress * 100.0f + "%");

			GUILayout.Label("Current Active Enemies: " + CurrentActiveEnemies);

			GUILayout.Label("Current Lost Crew: " + CurrentLostCrew);

			GUILayout.EndArea();
		}

		// Properties.

		public List<SpawnerToken> SpawnTokens
		{
			get;
			private set;
		}
		
		public float CurrentMapProgress
		{
			get;
			private set;
		}

		public int CurrentActiveEnemies
		{
			get;
			private set;
		}
		
		public int CurrentLostCrew
		{
			get {
				return lostCrew.Count;
			}
		}
		
		public CompoundEntity[] Survivors
		{
			get {
				return survivingCrew.ToArray();
			}
		}

		public string[] Casualties
		{
			get {
				return casualties.ToArray();
			}
		}
		
		public static LevelDirector Instance
		{
			get {
				if (_instance == null)
				{
					GameObject gObj = new GameObject("Level Director");

					DontDestroyOnLoad(gObj);
					
					_instance = gObj.AddComponent<LevelDirector>();
				}

				return _instance;
			}
		}
		
		public bool debugInfo;
		
		// Singleton.

		private static LevelDirector _instance;

		public LevelGenerator levelGenerator;
		
		private List<CompoundEntity> lostCrew = new List<CompoundEntity>();

		private List<CompoundEntity> survivingCrew = new List<CompoundEntity>();

		private List<string> casualties = new List<string>();
	}
}
