// Stand-in for the project's physics settings (layer names and the layer collision matrix), which the host sets up before the scene is built.
namespace UnityEngine.Host
{
	public static class HostPhysics
	{
		// Names layers 0, 1, 2... in order; a null entry keeps that layer's built-in name. Call before anything reads a layer.
		public static void SetLayers(params string[] names)
		{
			for (int i = 0; i < names.Length && i < 32; i++)
				if (names[i] != null)
					LayerMask.Names[i] = names[i];
		}

		// Colliders on these two layers neither touch (triggers, landing) nor report to each other.
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
			{
				Physics.LayerCollisions[layer1] &= ~(1 << layer2);
				Physics.LayerCollisions[layer2] &= ~(1 << layer1);
			}
			else
			{
				Physics.LayerCollisions[layer1] |= 1 << layer2;
				Physics.LayerCollisions[layer2] |= 1 << layer1;
			}
		}
	}
}
