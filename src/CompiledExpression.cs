/*
 * Holds a parsed DynamicExpresso lambda with the formula text it came from. It runs the lambda by
 * turning each ExpressionParameter into a DynamicExpresso Parameter.
 */
using DynamicExpresso;
using System.Linq;
using TALDAREN.Framework.Expression.Abstractions;

namespace TALDAREN.Framework.Expression
{
    /// <summary>
    /// A parsed formula, run with the parameter values of each call.
    /// </summary>
    internal class CompiledExpression : IExpression
    {
        private readonly Lambda lambda;

        public string Source { get; }

        public CompiledExpression(string source, Lambda lambda)
        {
            Source = source;
            this.lambda = lambda;
        }

        public object Execute(params ExpressionParameter[] parameters)
        {
            // Each call maps its own parameters, so one compiled formula serves many sets of
            // values.
            return lambda.Invoke(parameters.Select(x => new Parameter(x.Name, x.Type, x.Value)));
        }
    }
}
