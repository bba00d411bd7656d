/*
 * Passes the signed amount to the entity's agent as a max speed adjustment, skipping entities
 * without an agent.
 */
namespace RENNOTIA.Nullpoint.Data
{
	public class SpeedFlatModifier : CrewModifier
	{
		protected override void Modify(CompoundEntity crewEntity, float amount)
		{
			if (crewEntity.agent == null)
				return;

			crewEntity.agent.AdjustMaxSpeed(amount);
		}
	}
}
