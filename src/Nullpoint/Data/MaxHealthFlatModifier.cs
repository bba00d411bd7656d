/*
 * Passes the signed amount to the entity's health module as a max health adjustment, skipping
 * entities without one.
 */
namespace RENNOTIA.Nullpoint.Data
{
	public class MaxHealthFlatModifier : CrewModifier
	{
		protected override void Modify(CompoundEntity crewEntity, float amount)
		{
			if (crewEntity.healthMod == null)
				return;

			crewEntity.healthMod.AdjustMaxHealth(amount);
		}
	}
}
