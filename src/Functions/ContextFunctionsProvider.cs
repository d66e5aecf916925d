/*
 * Supplies context functions: a new ContextFunctions instance as context, no detected parameters,
 * and function names prefixed with the provider name.
 */
using System;
using TALDAREN.Framework.Expression.Abstractions;
 
namespace TALDAREN.Framework.Expression.Functions
{
    public class ContextFunctionsProvider : IExpressionFunctionProvider
    {
        public string Name { get; } = ContextFunctions.ContextName;

        public string[] DetectFunctionParameter(string function, string functionSegment, IServiceProvider serviceProvider)
        {
            return Array.Empty<string>();
        }

        public object GetFunctionContext()
        {
            return new ContextFunctions();
        }

        public string PrepareFunction(string function, string functionSegment, IServiceProvider serviceProvider)
        {
            // For example, function Now becomes "<Name>.Now"; functionSegment and serviceProvider
            // are ignored.
            return $"{this.Name}.{function}";
        }
    }
}
