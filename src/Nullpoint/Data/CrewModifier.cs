/*
 * Base for crew stat modifiers. Apply passes the amount to Modify and Remove passes its negation,
 * so for additive modifiers Apply(5) then Remove(5) nets zero.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Data
{
	public abstract class CrewModifier : ScriptableObject
	{
		protected abstract void Modify(CompoundEntity crewEntity, float amount);

		public virtual void Apply(CompoundEntity crewEntity, float amount)
		{
			Modify(crewEntity, amount);
		}

		public virtual void Remove(CompoundEntity crewEntity, float amount)
		{
			Modify(crewEntity, -amount);
		}

	}
}
