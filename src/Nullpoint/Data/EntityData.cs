/*
 * Source-entity context wrapping one entity set at construction or by SetSource. The generic
 * getter returns null when the entity is not of the requested type.
 */
using RENNOTIA.Nullpoint.Behavior.ContextData;

namespace RENNOTIA.Nullpoint.Data
{
	[System.Serializable]
	public class EntityData : ISourceEntityContextData
	{
		VisibleEntity source;

		public EntityData(VisibleEntity entity)
		{
			SetSource(entity);
		}

		public void SetSource(VisibleEntity entity)
		{
			source = entity;
		}

		public VisibleEntity GetSource()
		{
			return source;
		}

		public T GetSource<T>() where T : VisibleEntity
		{
			return source as T;
		}
	}
}
