/*
 * The light a crew member carries. Its range follows the forward line of sight: SetRange takes
 * the fraction of the full range, which is the light's range at Awake.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
	public class FlashLightModule : MonoBehaviour
	{
		private Light _light;
		private float _fullRange;

		void Awake()
		{
			_light = GetComponent<Light>();
			_fullRange = _light.range;
		}

		public void SetRange(float fraction)
		{
			_light.range = _fullRange * fraction;
		}
	}
}
