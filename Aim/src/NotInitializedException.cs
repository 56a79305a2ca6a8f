/*
 * Exception for use of something before initialization, whose message is built when it is read
 * rather than passed to the base class.
 */
using Aim.Res;

namespace Aim
{
    [System.Serializable]
    public class NotInitializedException : System.Exception
    {
        private string m_Message;
        private string m_Type;
        private string m_MustInitializeWith;

        public NotInitializedException()
            : base()
        { }

        public NotInitializedException(string message)
        {
            m_Message = message;
        }

        public NotInitializedException(string type, string mustInitializeWith)
        {
            m_Type = type;
            m_MustInitializeWith = mustInitializeWith;
        }

        public override string Message
        {
            get
            {
                // Priority: an explicit message wins; otherwise the generic text when no type was
                // given, else the text formatted with the type and what it must be initialized
                // with.
                if (m_Message.IsNotNil()) return m_Message;
                if (m_Type.IsNil()) return Msgs.ErrNotInitialized;
                return System.String.Format(Msgs.ErrNotInitialized_0_1, m_Type, m_MustInitializeWith);
            }
        }
    }
}
