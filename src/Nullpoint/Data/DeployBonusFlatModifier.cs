/*
 * Adds the signed amount to the entity's raw deploy bonus, skipping entities without stats.
 */
namespace RENNOTIA.Nullpoint.Data
{
	public class DeployBonusFlatModifier : CrewModifier
	{
		protected override void Modify(CompoundEntity crewEntity, float amount)
		{
			if (crewEntity.stats == null)
				return;

			crewEntity.stats.RawDeployBonus += amount;
		}
	}
}
