/*
 * Runs one level load as a coroutine. It registers with the level director and loading manager,
 * runs the dungeon generator, and sizes scene bounds from the renderers in the scene. Those bounds
 * then feed the A* recast graph, the cameras and fog of war, before static dungeon meshes are
 * batched and the starting crew spawns. Each step sets Progress and yields a frame, which the
 * loading manager polls for its slider. IsLoaded turns true only after the last step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DunGen;

using Pathfinding;

using RENNOTIA.Nullpoint.Managers;
using RENNOTIA.Nullpoint.Utilities;

using UnityEngine;

namespace RENNOTIA.Nullpoint.Core
{
	public class LevelGenerator : MonoBehaviour
	{
		/// <summary>
		/// Static, so listeners can subscribe before this object exists. It is invoked near the end
		/// of Start and then set to null, so each handler runs for at most one load.
		/// </summary>
		public static Action Initialized;

		public bool IsLoaded => LevelLoaded;
		public float Progress { get; private set; }

		public AstarPath AStar;
		public RuntimeDungeon Generator;

		public Bounds SceneBounds;

		public StrategyCam CameraRig;
		public RtsCamera AltCameraRig;

		bool LevelLoaded;

		float _timeStarted;
		float _timeSinceLastProgress;

		List<RecastMeshObj> rmObjs = new List<RecastMeshObj>();

		IEnumerator Start()
		{
			// Accessing LoadingManager.current may create the manager, which immediately starts a
			// load waiting for a generator. SetLevelGenerator throws if one is already set.
			LevelDirector.Instance.levelGenerator = this;
			_timeStarted = _timeSinceLastProgress = Time.realtimeSinceStartup;
			LoadingManager.current.SetLevelGenerator(this);

			UpdateProgress(.05f, "Starting Generation");
			yield return null;

			Generator.Generator.Generate();
			UpdateProgress(.1f, "Generation Started");
			yield return null;

			LevelDirector.Instance.RefreshMap();
			UpdateProgress(.2f, "Refresh Map");
			yield return null;

			// Generation can span several frames, so the status is polled once per frame before
			// any generated geometry is used.
			while (Generator.Generator.Status != GenerationStatus.Complete)
			{
				yield return null;
			}

			UpdateProgress(.4f, "Generation Complete");
			yield return null;

			UpdateProgress(.5f, "Calculate Scene Bounds");
			yield return null;
			CalculateSceneBounds();

			if (AStar != null)
			{
				GameObject[] allUnwalkable = GameObject.FindGameObjectsWithTag("Unwalkable");

				rmObjs = new List<RecastMeshObj>();
				List<GraphUpdateObject> guos = new List<GraphUpdateObject>();
				// Each Unwalkable-tagged object gets a RecastMeshObj before Scan, so the recast
				// graph takes its mesh into account.
				for (int i = 0; i < allUnwalkable.Length; ++i)
				{
					RecastMeshObj rmo = allUnwalkable[i].AddComponent<RecastMeshObj>();
					rmObjs.Add(rmo);
				}

				// Snaps first, then overwrites center and size with SceneBounds, so the graph
				// covers the computed renderer bounds.
				AStar.astarData.recastGraph.SnapForceBoundsToScene();
				AStar.astarData.recastGraph.forcedBoundsCenter = SceneBounds.center;
				AStar.astarData.recastGraph.forcedBoundsSize = SceneBounds.size;
				UpdateProgress(.6f, "AStar Snap Force Bounds To Scene");
				yield return null;
				
				AStar.Scan();
				UpdateProgress(.7f, "AStar Scan");
				yield return null;
			}
			else
			{
				Debug.LogError("No AstarPath component hooked up to the Level Generator.");
				// Ends the coroutine here, so the camera, crew and LevelLoaded steps never run and
				// IsLoaded stays false.
				yield break;
			}

			UpdateCameraBounds();
			UpdateProgress(.8f, "Update Camera Bounds");
			yield return null;

			if (FogOfWarManager.Instance != null)
			{
				FogOfWarManager.Instance.Initialize(SceneBounds);
			}

			List<GameObject> staticRenderers = new List<GameObject>();
			MeshRenderer[] dungeonMeshes = Generator.Generator.Root.GetComponentsInChildren<MeshRenderer>();
			for (int i = 0; i < dungeonMeshes.Length; i++)
			{
				if (dungeonMeshes[i].gameObject.isStatic)
				{
					staticRenderers.Add(dungeonMeshes[i].gameObject);
				}
			}
			// Only static MeshRenderer objects under the dungeon root are combined, with that root
			// as the batch parent.
			StaticBatchingUtility.Combine(staticRenderers.ToArray(), Generator.Generator.Root);
			UpdateProgress(.9f, "Static Batching");
			yield return null;

			SpawnPlayerCrew();
			UpdateProgress(.95f, "Spawn Player Crew");
			yield return null;

			// Invoked then cleared even when empty, so handlers added afterwards fire on the next
			// load.
			if (Initialized != null)
			{
				Initialized();
			}
			Initialized = null;
			UpdateProgress(1, "Initialization Calls");
			yield return null;

			GameManager.current.OnLevelGenerateComplete();
			if (TutorialManager.current != null)
			{
				TutorialManager.current.ActivateTutorials();
			}

			LevelLoaded = true;
		}

		public void Clear()
		{
		}

		void UpdateProgress(float amount, string step)
		{
			Progress = amount;
			// Logs seconds since the previous step and since Start. A step reported at 3.5 s, with
			// the previous step at 2.0 s and Start at 1.0 s, logs 1.5 step and 2.5 cumulative.
			Debug.Log($"LevelGenerator Progress {step} {Time.realtimeSinceStartup - _timeSinceLastProgress} step {Time.realtimeSinceStartup - _timeStarted} cumulative");
			_timeSinceLastProgress = Time.realtimeSinceStartup;
		}

		void CalculateSceneBounds()
		{
			// Starts from a zero-size box at the origin, so the result always contains the origin.
			// Renderers spanning x 10 to 20 give bounds from x 0 to 20.
			SceneBounds = new Bounds(Vector3.zero, Vector3.zero);

			// Every Renderer found in the scene counts, not only dungeon geometry.
			System.Object[] renderers = GameObject.FindObjectsOfType(typeof(Renderer)) as Renderer[];
			foreach (Renderer renderer in renderers)
			{
				SceneBounds.Encapsulate(renderer.bounds);
			}
		}

		void UpdateCameraBounds()
		{
			if (CameraRig != null)
			{
				// Only x and z limits are set; height limits are left as they are.
				CameraRig.minX = SceneBounds.min.x;
				CameraRig.maxX = SceneBounds.max.x;
				CameraRig.minZ = SceneBounds.min.z;
				CameraRig.maxZ = SceneBounds.max.z;
			}
			else
			{
				Debug.LogWarning("No StrategyCam component has been hooked up to the Level Generator.");
			}

			if (AltCameraRig != null)
			{
				AltCameraRig.MinBounds.x = SceneBounds.min.x;
				AltCameraRig.MaxBounds.x = SceneBounds.max.x;
				AltCameraRig.MinBounds.z = SceneBounds.min.z;
				AltCameraRig.MaxBounds.z = SceneBounds.max.z;

				// Runs before SpawnPlayerCrew, so it uses the spawn location, not the spawned
				// crew.
				AltCameraRig.JumpTo(CrewManager.current.InitialCrewSpawnLocation, true);
			}
		}

		void OnDrawGizmosSelected()
		{
			Gizmos.DrawWireCube(SceneBounds.center, SceneBounds.size);
		}

		void SpawnPlayerCrew()
		{
			CrewManager.current.SpawnStartingCrew();
		}
	}
}
