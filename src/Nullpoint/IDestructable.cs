/*
 * Handles the death and revival of a DestructableEntity; HealthModule calls it.
 */
using RENNOTIA.Nullpoint.Data;

namespace RENNOTIA.Nullpoint
{
	public interface IDestructable
	{
		void Die(DamageData damageData);
		void Revive();
	}
}
