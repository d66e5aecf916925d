/*
 * Contract for a built expression that keeps its source text and runs against given parameters.
 */
namespace TALDAREN.Framework.Expression.Abstractions
{
    public interface IExpression
    {
        string Source { get; }
        object Execute(params ExpressionParameter[] parameters);
    }
}
