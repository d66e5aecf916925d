/*
 * Categories of error that an expression verification can report.
 */
namespace TALDAREN.Framework.Expression
{
    public enum ExpressionVerifyErrorType
    {
        MethodError,
        SyntaxError,
        ReturnTypeMismatch,
        Unknow
    }
}
