// The start's game: the project's settings (layers), the scene registered under its name, Random seeded, the scene loaded.
using UnityEngine;
using UnityEngine.Host;

namespace Start
{
	public static class Game
	{
		public const string SceneName = "Main";

		public static void Boot(int seed)
		{
			Engine.Reset();
			HostPhysics.SetLayers(
				"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
				"Entity", "Agent Ragdoll", "MoveTarget", "Projectile", "DeadEntity", "Floor", "Wall (Rendered)", "Door",
				"Damageable", "LOS Blocker", "InternalSystems", "Kill Plane", "Backdrop", "NavMesh Blocker", "Pickup", "Wall",
				"Fog of War");
			// Rounds and claws (the Projectile layer) touch only hitboxes, walls, doors and floors.
			foreach (string layer in new[] { "Default", "Ignore Raycast", "Entity", "MoveTarget", "Projectile", "DeadEntity", "InternalSystems", "Pickup", "Fog of War" })
				HostPhysics.IgnoreLayerCollision(LayerMask.NameToLayer("Projectile"), LayerMask.NameToLayer(layer));
			// A weapon lying on the ground is no melee weapon: hitboxes pass through it.
			HostPhysics.IgnoreLayerCollision(LayerMask.NameToLayer("Pickup"), LayerMask.NameToLayer("Damageable"));
			Random.InitState(seed);
			Engine.RegisterScene(SceneName, MainScene.Build);
			Engine.LoadScene(SceneName);
		}
	}
}
