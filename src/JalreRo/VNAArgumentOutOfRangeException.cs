using System;

namespace JalreRo
{
    /// <summary>
    /// An ArgumentOutOfRangeException that also carries an ExceptionEnum code. Handlers catching
    /// ArgumentOutOfRangeException catch it too.
    /// </summary>
    public class VNAArgumentOutOfRangeException : ArgumentOutOfRangeException
    {
        private ExceptionEnum errorCode;
        /// <summary>
        /// Gets an exception code associated with this exception
        /// </summary>
        public ExceptionEnum ErrorCode
        {
            get
            {
                return (errorCode);
            }
        }

        /// <summary>
        /// Contains information from an exception enum definitions invokes an application exception
        /// </summary>  
        /// <param name="ErrorCode"> Exception code to identify the error</param>
        /// <param name="message"> Error message string. </param>
        /// <param name="paramName"> the name of the parameter that caused the current exception </param>
        public VNAArgumentOutOfRangeException(ExceptionEnum ErrorCode, string message, string paramName)
            : base(paramName, message)
        {
            // The base constructor takes paramName before message, the reverse of this
            // constructor's parameter order.
            errorCode = ErrorCode;
        }
    }
}
