namespace TALDAREN.Framework.Expression
{
    /// <summary>
    /// Whether a formula is valid and, when it is not, the kind of error and its message.
    /// </summary>
    public class ExpressionVerifyResult
    {
        public bool IsValid => ErrorType == null;
        public ExpressionVerifyErrorType? ErrorType { get; }
        public string Message { get; }

        /// <summary>
        /// Without an error type the result is valid.
        /// </summary>
        public ExpressionVerifyResult(ExpressionVerifyErrorType? errorType = null, string message = null)
        {
            ErrorType = errorType;
            Message = message;
        }
    }
}
