using UnityEngine;

namespace RENNOTIA.Nullpoint.Behavior.ContextData
{
    /// <summary>
    /// Context that carries a world position, e.g. where a noise or a hit came from.
    /// </summary>
    public interface IPositionalContextData
    {
        Vector3 GetPosition();
    }
}
