/*
 * Six skin tones; Crew casts portrait indices 0 to 5 onto them.
 */
namespace RENNOTIA.Nullpoint.Data
{
	public enum SkinToneType
	{
		pale,
		light,
		olive,
		caramel,
		brown,
		black
	}
}
