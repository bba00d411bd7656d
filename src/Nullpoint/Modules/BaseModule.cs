/*
 * Base for entity modules. Awake caches the owning entity of type T from the same GameObject, and
 * RichTextName forwards to it.
 */
using UnityEngine;

namespace RENNOTIA.Nullpoint.Modules
{
    [System.Obsolete("Please use the Generic form of BaseModule instead. It limits the modules scope of understanding at the Entity level.", false)]
    public abstract class BaseModule : BaseModule<CompoundEntity>
    {

    }

    public abstract class BaseModule<T> : MonoBehaviour where T : VisibleEntity
	{
        #region Properties
		public string RichTextName
		{ get { return Entity.RichTextName; } }
        public T Entity { get; protected set; }
        #endregion

        protected virtual void Awake()
		{
			Entity = GetComponent<T>();
		}

		/// <summary>
		/// Empty logging hook; calls to it produce no output.
		/// </summary>
		public static void DebugLog(UnityEngine.Object context, string msg, params object[] args)
		{
		}
	}
}
