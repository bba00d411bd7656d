/*
 * Base types for animator parameters stored as ScriptableObjects. Each one holds a parameter name
 * and pushes its value onto an Animator; the generic form adds a typed value.
 */
using UnityEngine;


namespace RENNOTIA.Nullpoint.Behavior.Nodes.Data
{
	public abstract class AnimatorParameter : ScriptableObject
	{
		public string name;

		public abstract void PushParameter(Animator animator);
	}


	public abstract class AnimatorParameter<T> : AnimatorParameter where T : struct
	{
		public T value;


		protected AnimatorParameter() : base()
		{
		}
	}
}
