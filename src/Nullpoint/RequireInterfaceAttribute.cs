/*
 * Limits an object field in the inspector to objects implementing the given interface.
 */
using System;
using UnityEngine;

namespace RENNOTIA.Nullpoint
{
	public class RequireInterfaceAttribute : PropertyAttribute
	{
		public Type requiredType;

		public RequireInterfaceAttribute(Type requiredType)
		{
			this.requiredType = requiredType;
		}
	}
}
