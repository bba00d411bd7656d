/*
 * The kinds of weapon animation layer. The animator names them "<WeaponAnimationType> <LayerType>",
 * e.g. "Weapon01 Fire".
 */
namespace RENNOTIA.Nullpoint.Modules
{
	public enum LayerType
	{
		Fire,
		Pose
	}
}
