using System;

namespace Zendeza.Services.Reduction
{
    /// <summary>
    /// Wrapper for any possibility of EEG reductions exceptions
    /// </summary>
    public class EegReducerException : Exception
    {
        private readonly string _Message = "";
        public override string Message
        {
            get
            {
                return _Message;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="code">Exception code</param>
        /// <param name="message">Pre-defined (or not) message text</param>
        public EegReducerException(int code, string message) : base()
        {
            this.Data.Add("code", code);
            _Message = message;
        }

        /// <summary>
        /// Create an unknown plugin exception message
        /// </summary>
        /// <returns></returns>
        public static EegReducerException UnknownError(Exception inner = null)
        {
            return new EegReducerException(0, "Unknown Error" + (inner == null ? "" : ": " + inner.Message));
        }

        /// <summary>
        /// Not implemented
        /// </summary>
        /// <returns></returns>
        public static EegReducerException NotImplemented()
        {
            return new EegReducerException(1, "Function not implemented");
        }
    }
}
