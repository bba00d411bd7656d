/*
 * An Animator state behaviour with no overrides, so it adds no logic of its own.
 */
using UnityEngine;

public class ShamblerIdleBehaviour : StateMachineBehaviour 
{

}
