/*
 * Weapon controller subclass for enemies that adds no members.
 */
using UnityEngine;
using RENNOTIA.Nullpoint.Items;
using RENNOTIA.Nullpoint.Actions;

namespace RENNOTIA.Nullpoint.Combat
{
	public class EnemyWeaponController : WeaponController 
	{
	}
}
