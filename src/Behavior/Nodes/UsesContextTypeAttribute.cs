/*
 * Tags a class, repeatedly and inheritably, with a Type that each tag stores.
 */
using System;

namespace RENNOTIA.Behavior.Nodes
{
	[AttributeUsage (AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
	public class UsesContextTypeAttribute : Attribute
	{
		public Type type;

		public UsesContextTypeAttribute (Type type)
		{
			this.type = type;
		}
	}
}
