/*
 * Looks up the project's named Unity layers once, turning each into its integer index; this
 * happens in the static constructor, which runs before the first member of the class is used.
 * Helpers then turn those indices into bit masks, test whether a collider sits on one of several
 * layers, and print a mask as binary text for debugging. The mask helpers work on any layer index,
 * not only the cached ones.
 */
using System;
using UnityEngine;

public static class Layer
{
	// Statics.
	
	// Static Properties.

	public static int Default
	{
		get;
		private set;
	}

	public static int IgnoreRaycast
	{
		get;
		private set;
	}

	public static int DeadEntity
	{
		get;
		private set;
	}

	public static int Entity
	{
		get;
		private set;
	}

	public static int WallRendered
	{
		get;
		private set;
	}

	public static int LOSBlocker
	{
		get;
		private set;
	}
	
	public static int Projectile
	{
		get;
		private set;
	}

	public static int Pickup
	{
		get;
		private set;
	}

	public static int Wall
	{
		get;
		private set;
	}

	public static int Floor 
	{
		get;
		private set;
	}

	public static int AgentRagdoll 
	{
		get;
		private set;
	}

	public static int MoveTarget
	{
		get;
		private set;
	}

	public static int Door
	{
		get;
		private set;
	}

	public static int Damageable
	{
		get;
		private set;
	}

	public static int InternalSystems
	{
		get;
		private set;
	}

	public static int KillPlane
	{
		get;
		private set;
	}

	public static int Backdrop
	{
		get;
		private set;
	}

	public static int NavMeshBlocker
	{
		get;
		private set;
	}
	
	public static int FogOfWar
	{
		get;
		private set;
	}
	
	// Constructors.

	// Initialize the general layers with an integer form for quick bit shifting at runtime.
	static Layer()
	{
		// NameToLayer returns -1 for a name that is not defined in the project's layer settings,
		// so a renamed layer leaves its property at -1 rather than failing here.
		Default = LayerMask.NameToLayer("Default");
		IgnoreRaycast = LayerMask.NameToLayer("Ignore Raycast");
		Entity = LayerMask.NameToLayer("Entity");
		AgentRagdoll = LayerMask.NameToLayer("Agent Ragdoll");
		MoveTarget = LayerMask.NameToLayer("MoveTarget");
		Projectile = LayerMask.NameToLayer("Projectile");
		DeadEntity = LayerMask.NameToLayer("DeadEntity");
		Floor = LayerMask.NameToLayer("Floor");
		WallRendered = LayerMask.NameToLayer("Wall (Rendered)");
		Door = LayerMask.NameToLayer("Door");
		Damageable = LayerMask.NameToLayer("Damageable");
		LOSBlocker = LayerMask.NameToLayer("LOS Blocker");
		InternalSystems = LayerMask.NameToLayer("InternalSystems");
		KillPlane = LayerMask.NameToLayer("Kill Plane");
		Backdrop = LayerMask.NameToLayer("Backdrop");
		NavMeshBlocker = LayerMask.NameToLayer("NavMesh Blocker");
		Pickup = LayerMask.NameToLayer("Pickup");
		Wall = LayerMask.NameToLayer("Wall");
		FogOfWar = LayerMask.NameToLayer("Fog of War");
	}

	// Static Methods.
	
	// Public Methods.

	public static int GetMask(int layer)
	{
		// Layer index n becomes a mask with only bit n set; for example, layer 8 gives 256.
		return 1 << layer;
	}
	
	public static bool IsColliderOnLayer(Collider collider, int[] layers, bool ignoreTriggers)
	{
		// With ignoreTriggers set, a trigger collider never matches, whatever its layer.
		if (ignoreTriggers && collider.isTrigger)
		{
			return false;
		}
		
		// Layers are compared by index, not by mask, so the array holds values such as Layer.Wall
		// and not GetMask results.
		for (int i = 0; i < layers.Length; ++i)
		{
			if (collider.gameObject.layer == layers[i])
			{
				return true;
			}
		}

		return false;
	}

	public static int GetMask(params int[] layers)
	{
		// The array needs at least one layer, because layers[0] is read unguarded; for example,
		// layers 8 and 9 give 256 | 512 = 768.
		int mask = GetMask(layers[0]);

		for (int i = 1; i < layers.Length; i++)
		{
			mask |= GetMask(layers[i]);
		}
		return mask;
	}
	
	public static int MaskAllBut(int layer)
	{
		// This equals the bitwise complement of the single-layer mask; for example, layer 2 clears
		// bit 2 only and gives -5.
		return (int)(uint.MaxValue & ~GetMask(layer));
	}
	
	public static string ViewMaskBits(int num)
	{
		string output = string.Empty;
		
		// On a little-endian machine the last byte is the most significant, so walking the bytes
		// backwards prints bit 31 first; for example, 5 gives "00000000 00000000 00000000 00000101
		// ", with a trailing space.
		byte[] bytes = BitConverter.GetBytes(num);
		
		for(int i = bytes.Length - 1; i >= 0; --i)
		{
			for(int j =  7; j >= 0; --j)
			{
				output += ViewBitAt(bytes[i], j);
			}
			
			output += " ";
		}
		
		return output;
	}
	
	// Private Methods.

	private static string ViewBitAt(byte b, int position)
	{
		string output = string.Empty;
		
		if (position > 7)
		{
			return string.Empty;
		}
		
		// Callers pass positions 7 down to 0, and 2^position gives the single-bit byte to test;
		// for example, position 7 gives 128.
		byte pos = (byte)Math.Pow(2, position);

		if ((b & pos) == pos)
		{
			output += "1";
		}
		else
		{
			output += "0";
		}
		
		return output;
	}
}
