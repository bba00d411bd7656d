// Stand-in for UnityEngine.AnimatorStateInfo and AnimatorClipInfo: what an Animator reports about a layer's current state and clip.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		public int fullPathHash { get; internal set; }
		public int shortNameHash { get; internal set; }
		/// <summary>Time in the state over its length; the whole part counts the loops done.</summary>
		public float normalizedTime { get; internal set; }
		public float length { get; internal set; }

		/// <summary>True for the state's name alone or with its layer ("Layer.State").</summary>
		public bool IsName(string name)
		{
			int hash = Animator.StringToHash(name);
			return hash == fullPathHash || hash == shortNameHash;
		}
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
		public float weight { get; internal set; }
	}
}
