/*
 * Attack state behaviour subclass that adds no members.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.MecanimBehaviours
{
    public class ShamblerAttackBehaviour : AttackBehaviour
    {

    }
}
