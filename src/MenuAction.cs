/*
 * Abstract base for menu actions: a display name and sprite, plus an Execute method that each
 * subclass must supply.
 */
using UnityEngine;

public abstract class MenuAction : MonoBehaviour
{
    public string Name;
    public Sprite sprite;

    public abstract void Execute();
}
