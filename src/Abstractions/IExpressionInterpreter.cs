/*
 * Contract for turning expression text into runnable expressions: it lists available functions,
 * detects parameters, prepares text, verifies it against a return type and builds it.
 */
using System;
using System.Collections.Generic;

namespace TALDAREN.Framework.Expression.Abstractions
{
    public interface IExpressionInterpreter
    {
        IReadOnlyCollection<FunctionDescription> Functions { get; }

        string[] DetectParameter(string expression, IServiceProvider serviceProvider);
        string PrepareExpression(string expression, IServiceProvider serviceProvider);
        ExpressionVerifyResult VerifyExpression(string expression, Type returnType, params ExpressionParameter[] parameters);

        /// <summary>
        /// The generic overload takes the return type as T, and the other takes it as a Type.
        /// </summary>
        IExpression Build<T>(string expression, params ExpressionParameter[] parameters);
        IExpression Build(string expression, Type returnType, params ExpressionParameter[] parameters);
    }
}
