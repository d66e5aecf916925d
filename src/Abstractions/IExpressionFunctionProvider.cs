/*
 * Contract for a named source of expression functions: it supplies a context object and rewrites
 * or inspects function calls found in expression text.
 */
using System;
 
namespace TALDAREN.Framework.Expression.Abstractions
{
    public interface IExpressionFunctionProvider
    {
        string Name { get; }
        object GetFunctionContext();
        string PrepareFunction(string function, string functionSegment, IServiceProvider serviceProvider);
        string[] DetectFunctionParameter(string function, string functionSegment, IServiceProvider serviceProvider);
    }
}
