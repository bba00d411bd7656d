/*
 * An attribute that records, on a node class, the type that node passes on as its context.
 */
using System; 

namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// Marks a node class with the type it passes on as its context.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class OutputsContextTypeAttribute : Attribute
    {
        /// <summary>
        /// Holds the type given to the constructor.
        /// </summary>
        public Type type;

        public OutputsContextTypeAttribute(Type type)
        {
            this.type = type;
        }
    }
}
