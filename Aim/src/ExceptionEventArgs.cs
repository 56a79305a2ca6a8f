using System;

namespace Aim
{
    /// <summary>
    /// Event argument class for events that are exceptions
    /// </summary>
    [Serializable]
    public class ExceptionEventArgs : InfoEventArgs
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ExceptionEventArgs"/> class.
        /// </summary>
        public ExceptionEventArgs()
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="error"></param>
        public ExceptionEventArgs(Exception error)
        {
            Error = error;
        }

        /// <summary>
        /// The exception object
        /// </summary>
        public Exception Error { get; set; }
    }
}
