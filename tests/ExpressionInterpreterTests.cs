/*
 * Tests the interpreter end to end: prefixing calls with their provider's name, sorting verify
 * failures into kinds, building and running a formula, and merging unknown names with what
 * providers ask for. A second provider shows how calls are routed when two contexts are joined.
 */
using DynamicExpresso.Exceptions;
using System;
using System.Linq;
using TALDAREN.Framework.Expression.Abstractions;
using TALDAREN.Framework.Expression.Functions;
using Xunit;

namespace TALDAREN.Framework.Expression.Tests
{
    public class ExpressionInterpreterTests
    {
        /// <summary>
        /// A second provider, as a caller hands one in: its CELL reads a row that the formula
        /// does not name, so it asks for that parameter.
        /// </summary>
        private class TableProvider : IExpressionFunctionProvider
        {
            /// <summary>
            /// Keeps the segment of the last prepared call, so a test can check what text a
            /// provider is handed.
            /// </summary>
            public string Segment;
            public string Name { get; } = "table";
            public object GetFunctionContext() => new Table();
            public string PrepareFunction(string function, string functionSegment, IServiceProvider serviceProvider)
            {
                Segment = functionSegment;
                // The interpreter replaces only the name, so returning "table.CELL" keeps the
                // call's arguments and spacing.
                return $"{Name}.{function}";
            }
            public string[] DetectFunctionParameter(string function, string functionSegment, IServiceProvider serviceProvider) => new[] { "row" };
        }

        public class Table
        {
            /// <summary>
            /// CELL(3) gives 30, and a null column gives null.
            /// </summary>
            public decimal? CELL(decimal? column) => column * 10;
        }

        private static readonly ExpressionParameter Score = new ExpressionParameter("score", typeof(decimal?));
        private readonly ExpressionInterpreter interpreter = new ExpressionInterpreter(new ContextFunctionsProvider());

        [Fact]
        public void BuildRunsAFormulaWithEachCallsParameters()
        {
            var formula = interpreter.PrepareExpression("IF(score > 60, \"pass\", \"fail\")", null);
            var expression = interpreter.Build<string>(formula, Score);

            Assert.Equal(formula, expression.Source);
            Assert.Equal("pass", expression.Execute(new ExpressionParameter("score", typeof(decimal?), 80m)));
            // A score of 60 is not above 60, so the same built formula now fails.
            Assert.Equal("fail", expression.Execute(new ExpressionParameter("score", typeof(decimal?), 60m)));
            // Build lets parse errors through, and only VerifyExpression turns them into a result.
            Assert.ThrowsAny<ParseException>(() => interpreter.Build<string>("IF(score >", Score));
        }

        /// <summary>
        /// These formulas are verified as written, without being prepared. "nosuch" is not called,
        /// so it is a syntax error. "NOSUCH (1)" is a method error because spaces before the
        /// parenthesis are skipped. "a" parses but cannot become decimal?.
        /// </summary>
        [Theory]
        [InlineData("SUM(1, 2)", null)]
        [InlineData("score + 1", null)]
        [InlineData("1 +", ExpressionVerifyErrorType.SyntaxError)]
        [InlineData("nosuch + 1", ExpressionVerifyErrorType.SyntaxError)]
        [InlineData("1 + NOSUCH (1)", ExpressionVerifyErrorType.MethodError)]
        [InlineData("this.SUM(\"x\")", ExpressionVerifyErrorType.MethodError)]
        [InlineData("\"a\"", ExpressionVerifyErrorType.ReturnTypeMismatch)]
        [InlineData("this.IF(true, 1, \"a\")", ExpressionVerifyErrorType.Unknow)]
        public void VerifyExpressionTellsEachKindOfError(string formula, ExpressionVerifyErrorType? errorType)
        {
            var result = interpreter.VerifyExpression(formula, typeof(decimal?), Score);

            Assert.Equal(errorType, result.ErrorType);
            Assert.Equal(errorType == null, result.IsValid);
            Assert.Equal(errorType == null, result.Message == null);
        }

        [Fact]
        public void PrepareExpressionPrefixesEachProvidersCallsOutsideStringsAndMembers()
        {
            var table = new TableProvider();
            var both = new ExpressionInterpreter(new ContextFunctionsProvider(), table);

            // "SUM(" inside a string stays as it is, and "CELL (" with a space is still a call.
            // this.LEN is left alone because a "." precedes it.
            var formula = both.PrepareExpression("IF(AND(a > 1, b), LEFT(name, 2), \"SUM(\") + CELL (SUM(1, 2)) + this.LEN(name)", null);

            Assert.Equal("this.IF(this.AND(a > 1, b), this.LEFT(name, 2), \"SUM(\") + table.CELL (this.SUM(1, 2)) + this.LEN(name)", formula);
            // The segment runs from the name to its matching parenthesis, with the nested call
            // included.
            Assert.Equal("CELL (SUM(1, 2))", table.Segment);
            Assert.Equal(30m, both.Build<decimal?>(both.PrepareExpression("CELL(SUM(1, 2))", null)).Execute());
        }

        [Fact]
        public void DetectParameterListsUnknownNamesAndWhatProvidersAskFor()
        {
            var both = new ExpressionInterpreter(new ContextFunctionsProvider(), new TableProvider());

            Assert.Equal(new[] { "a", "b", "name" }, interpreter.DetectParameter("IF(AND(a > 1, b), LEFT(name, 2), \"SUM(\")", null));
            // "row" is both an unknown name and what CELL's provider asks for, yet it appears
            // once.
            Assert.Equal(new[] { "row", "a" }, both.DetectParameter("SUM(row, a, CELL(1))", null));
        }

        [Fact]
        public void FunctionsDescribeEveryAttributedFunctionWithItsParameters()
        {
            var workday = interpreter.Functions.Single(x => x.Name == "WORKDAY");

            Assert.Equal(ContextFunctions.DateTimeFunctionTypeKey, workday.Type);
            Assert.Equal("WORKDAY(Date1, 3)", workday.Example);
            Assert.Equal(new[] { "start_date", "days", "holiday" }, workday.Parameters.Select(x => x.Key));
            Assert.Equal("工作日天数", workday.Parameters[1].Value);
            Assert.True(interpreter.Functions.Single(x => x.Name == "TODATE").Hidden);
            // Hidden functions are still listed, while methods without the attribute, such as
            // ToString, are not.
            Assert.DoesNotContain(interpreter.Functions, x => x.Name == "ToString");
        }
    }
}
