// Stand-in for the energy bar UI package (EnergyBar): an integer value between a minimum and a maximum, also as a 0..1 fraction.
using UnityEngine;

public class EnergyBar : MonoBehaviour
{
	public int valueCurrent;
	public int valueMin = 0;
	public int valueMax = 100;

	public float ValueF
	{
		get => valueMax == valueMin ? 0f : Mathf.Clamp01((valueCurrent - valueMin) / (float)(valueMax - valueMin));
		set => valueCurrent = valueMin + Mathf.RoundToInt(Mathf.Clamp01(value) * (valueMax - valueMin));
	}
}
