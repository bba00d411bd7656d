/*
 * The two genders a character's data can take, in order.
 */
namespace RENNOTIA.Nullpoint.Data
{
	public enum GenderType
	{
		Male,
		Female
	}
}
