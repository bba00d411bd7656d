/*
 * Medkit consumable pickup; a spawner's random value becomes its stored amount through Randomize.
 */
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Managers;
using UnityEngine;

namespace RENNOTIA.Nullpoint.Environment
{
    public class MedKitPickup : ConsumablePickupIEO<MedKitItem>, Spawning.IRandomizable<int>
    {
        void Spawning.IRandomizable<int>.Randomize(int value) => Randomize(value);
    }
}
