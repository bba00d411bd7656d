/*
 * Carries only a message, passed unchanged to System.Exception, and defines no further state.
 */
namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// Exception class for illegal core action states
    /// </summary>
    public class IllegalActionTransitionException : System.Exception
    {
        public IllegalActionTransitionException(string message) : base(message) { }
    }
}
