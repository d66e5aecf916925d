using DynamicExpresso;
using DynamicExpresso.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TALDAREN.Framework.Expression.Abstractions;
using TALDAREN.Framework.Expression.Attributes;

namespace TALDAREN.Framework.Expression
{
    /// <summary>
    /// Runs formulas with DynamicExpresso. Each provider's context object is a variable under the
    /// provider's Name, and numeric literals are decimal.
    /// </summary>
    public class ExpressionInterpreter : IExpressionInterpreter
    {
        /// <summary>
        /// A string or char literal, matched whole so that nothing inside it is read as a call.
        /// </summary>
        private const string Literal = @"""(?:\\.|[^""\\])*""|'(?:\\.|[^'\\])*'";
        /// <summary>
        /// A literal, or a name that a "(" follows and no "." precedes.
        /// </summary>
        private static readonly Regex FunctionName = new Regex(Literal + @"|(?<!\.\s*)\b(?<name>[^\W\d]\w*)(?=\s*\()");
        private static readonly Regex Bracket = new Regex(Literal + "|[()]");

        private readonly Interpreter interpreter = new Interpreter().SetDefaultNumberType(DefaultNumberType.Decimal);
        /// <summary>
        /// The provider whose context holds each function name; the first provider wins.
        /// </summary>
        private readonly Dictionary<string, IExpressionFunctionProvider> functionProviders = new Dictionary<string, IExpressionFunctionProvider>();

        public IReadOnlyCollection<FunctionDescription> Functions { get; }

        public ExpressionInterpreter(params IExpressionFunctionProvider[] providers)
        {
            var functions = new List<FunctionDescription>();
            foreach (var provider in providers)
            {
                var context = provider.GetFunctionContext();
                interpreter.SetVariable(provider.Name, context);
                foreach (var method in context.GetType().GetMethods())
                {
                    functionProviders.TryAdd(method.Name, provider);
                    var attribute = method.GetCustomAttribute<FunctionDescriptionAttribute>();
                    if (attribute != null) functions.Add(new FunctionDescription(method, attribute));
                }
            }
            Functions = functions;
        }

        public string[] DetectParameter(string expression, IServiceProvider serviceProvider)
        {
            return interpreter.DetectIdentifiers(PrepareExpression(expression, serviceProvider)).UnknownIdentifiers
                .Concat(FindCalls(expression).SelectMany(x => x.Provider.DetectFunctionParameter(x.Name, x.Segment, serviceProvider)))
                .Distinct()
                .ToArray();
        }

        public string PrepareExpression(string expression, IServiceProvider serviceProvider)
        {
            var prepared = new StringBuilder();
            var index = 0;
            foreach (var call in FindCalls(expression))
            {
                prepared.Append(expression, index, call.Index - index)
                    .Append(call.Provider.PrepareFunction(call.Name, call.Segment, serviceProvider));
                index = call.Index + call.Name.Length;
            }
            return prepared.Append(expression, index, expression.Length - index).ToString();
        }

        public ExpressionVerifyResult VerifyExpression(string expression, Type returnType, params ExpressionParameter[] parameters)
        {
            // The formula is parsed first as it stands, so that what fails only when it is
            // converted to returnType is a mismatch of that type.
            try
            {
                Parse(expression, typeof(void), parameters);
            }
            catch (Exception e)
            {
                return new ExpressionVerifyResult(ErrorType(expression, e), e.Message);
            }
            try
            {
                Parse(expression, returnType, parameters);
                return new ExpressionVerifyResult();
            }
            catch (Exception e)
            {
                return new ExpressionVerifyResult(ExpressionVerifyErrorType.ReturnTypeMismatch, e.Message);
            }
        }

        public IExpression Build<T>(string expression, params ExpressionParameter[] parameters)
        {
            return Build(expression, typeof(T), parameters);
        }

        public IExpression Build(string expression, Type returnType, params ExpressionParameter[] parameters)
        {
            return new CompiledExpression(expression, Parse(expression, returnType, parameters));
        }

        private Lambda Parse(string expression, Type returnType, ExpressionParameter[] parameters)
        {
            return interpreter.Parse(expression, returnType, parameters.Select(x => new Parameter(x.Name, x.Type, null)).ToArray());
        }

        /// <summary>
        /// An unknown name is a method error when it is called, and a syntax error otherwise.
        /// </summary>
        private static ExpressionVerifyErrorType ErrorType(string expression, Exception exception)
        {
            switch (exception)
            {
                case NoApplicableMethodException _:
                    return ExpressionVerifyErrorType.MethodError;
                case UnknownIdentifierException e when expression.Substring(e.Position + e.Identifier.Length).TrimStart().StartsWith("("):
                    return ExpressionVerifyErrorType.MethodError;
                case ParseException _:
                    return ExpressionVerifyErrorType.SyntaxError;
            }
            return ExpressionVerifyErrorType.Unknow;
        }

        /// <summary>
        /// Each call of a provider's function outside string literals, nested calls included, with
        /// its text from the name to the closing parenthesis.
        /// </summary>
        private IEnumerable<(IExpressionFunctionProvider Provider, string Name, int Index, string Segment)> FindCalls(string expression)
        {
            foreach (Match match in FunctionName.Matches(expression))
            {
                if (!match.Groups["name"].Success || !functionProviders.TryGetValue(match.Value, out var provider)) continue;
                var depth = 0;
                var bracket = Bracket.Match(expression, match.Index + match.Length);
                while (bracket.Success && (bracket.Value != ")" || --depth > 0))
                {
                    if (bracket.Value == "(") depth++;
                    bracket = bracket.NextMatch();
                }
                var end = bracket.Success ? bracket.Index + 1 : expression.Length;
                yield return (provider, match.Value, match.Index, expression.Substring(match.Index, end - match.Index));
            }
        }
    }
}
