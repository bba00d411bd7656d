/*
 * Persistent loading-screen singleton that shows a progress slider while a scene loads and a
 * LevelGenerator finishes. Only one load runs at a time: the coroutine handle is kept until the
 * generator reports IsLoaded. The generator registers itself through SetLevelGenerator, and the
 * coroutine polls its Progress every frame.
 */
using System;
using System.Collections;

using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
	public class LoadingManager : MonoBehaviour
	{
		private const string RESOURCE_LOCATION = "Prefabs/Core/Loading Manager";

		public static LoadingManager _current;

		public static LoadingManager current
		{
			get
			{
				if (_current != null)
					return _current;

				// First access builds the manager from a Resources prefab and keeps it across
				// scene loads. It then starts a generator-only load that waits for a
				// LevelGenerator to register.
				GameObject instance = Instantiate(Resources.Load(RESOURCE_LOCATION)) as GameObject;
				if (instance == null)
					throw new Exception("Unable to locate LoadingManager prefab at " + RESOURCE_LOCATION);

				DontDestroyOnLoad(instance);
				_current = instance.GetComponent<LoadingManager>();
				_current._loadingVisual.SetActive(false);

				_current.RequestGeneratorLoad();

				return _current;
			}
		}

		[SerializeField]
		private GameObject _loadingVisual;
		[SerializeField]
		private UnityEngine.UI.Slider _loadingProgress;

		private Coroutine _loadingCoroutine;
		private LevelGenerator _generator;

		public void RequestLoad(string level)
		{
			if (_loadingCoroutine != null)
				throw new Exception($"Attempted to load level {level} while loading in progress");

			_loadingCoroutine = StartCoroutine(AsyncLoad(level));
		}

		public void RequestGeneratorLoad()
		{
			if (_loadingCoroutine != null)
				throw new Exception($"Attempted to load generator while loading in progress");

			_loadingCoroutine = StartCoroutine(AsyncLoad(string.Empty));

		}

		IEnumerator AsyncLoad(string level)
		{
			_loadingVisual.SetActive(true);
			_loadingProgress.normalizedValue = 0.1f;

			yield return null;
			
			// Only load the new level if we passed in a valid name
			if(string.IsNullOrEmpty(level) == false)
			{
				// Drops the old generator so the new scene's one can register, since
				// SetLevelGenerator throws while one is set.
				_generator = null;

				float timeStartedLoading = Time.realtimeSinceStartup;

				AsyncOperation loadAsyncOperation = Application.LoadLevelAsync(level);
				while (loadAsyncOperation.isDone == false)
				{
					// Scene loading fills 0.1 to 0.3 of the slider.
					_loadingProgress.normalizedValue = 0.1f + loadAsyncOperation.progress * 0.2f;
					yield return null;
				}

				Debug.Log($"LoadingManager Loaded Level in {Time.realtimeSinceStartup - timeStartedLoading}");
			}

			// Unity's null check also counts a destroyed generator as missing.
			while (!_generator)
			{
				yield return null;
			}

			while (!_generator.IsLoaded)
			{
				// Without a scene load the generator fills 0.1 to 1, so Progress 0.5 shows 0.55.
				// After a scene load it fills 0.3 to 1, so 0.5 shows 0.65.
				if (string.IsNullOrEmpty(level))
				{
					_loadingProgress.normalizedValue = 0.1f + _generator.Progress * 0.9f;
				}
				else
				{
					_loadingProgress.normalizedValue = 0.3f + _generator.Progress * 0.7f;
				}
				
				yield return null;
			}

			_loadingVisual.SetActive(false);
			_loadingCoroutine = null;
		}

		public void SetLevelGenerator(LevelGenerator generator)
		{
			if (_generator)
				throw new Exception("Level Generator is already specified");

			_generator = generator;
		}
	}
}
