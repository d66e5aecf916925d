/*
 * Runs each formula the way a caller does: it prepares the formula, builds it as object and
 * executes it with no parameters. It then compares the result's text with the expected value, so
 * an empty expected string marks input a function turns down.
 */
using System;
using System.Globalization;
using TALDAREN.Framework.Expression.Functions;
using Xunit;

namespace TALDAREN.Framework.Expression.Tests
{
    /// <summary>
    /// Formulas of each function group, run as a caller runs them; dates are written with
    /// DATE and read back with TEXT, under the invariant culture.
    /// </summary>
    public class ContextFunctionsTests
    {
        private readonly ExpressionInterpreter interpreter = new ExpressionInterpreter(new ContextFunctionsProvider());

        public ContextFunctionsTests()
        {
            // xUnit makes a new instance for each case, so the culture is set again before every
            // formula.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        }

        private string Run(string formula)
        {
            var result = interpreter.Build<object>(interpreter.PrepareExpression(formula, null)).Execute();
            // Convert.ToString turns a null result into an empty string.
            return Convert.ToString(result, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 2024-01-01 is a Monday. DATEDIF counts a year only once the anniversary is reached, so
        /// 14 March gives 3 and 15 March gives 4, and lowercase "d" is rejected. NETWORKDAYS counts
        /// both ends: January 2024 has 23 weekdays, and the 2 January holiday leaves 22, while the
        /// February one falls outside. A repeated holiday counts once, and 6 January is a Saturday,
        /// so 5 − 1 = 4.
        /// </summary>
        [Theory]
        [InlineData("DATEDIF(DATE(2020, 3, 15), DATE(2024, 3, 14), \"Y\")", "3")]
        [InlineData("DATEDIF(DATE(2020, 3, 15), DATE(2024, 3, 15), \"Y\")", "4")]
        [InlineData("DATEDIF(DATE(2024, 1, 31), DATE(2024, 2, 29), \"M\")", "0")]
        [InlineData("DATEDIF(DATE(2024, 1, 1), DATE(2024, 3, 1), \"D\")", "60")]
        [InlineData("DATEDIF(DATE(2024, 1, 1), DATE(2024, 3, 1), \"d\")", "")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 1), DATE(2024, 1, 7))", "5")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 5), DATE(2024, 1, 8))", "2")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 6), DATE(2024, 1, 7))", "0")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 7), DATE(2024, 1, 15))", "6")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 1), DATE(2024, 1, 31), DATE(2024, 1, 2), DATE(2024, 2, 1))", "22")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 1), DATE(2024, 1, 7), DATE(2024, 1, 6), DATE(2024, 1, 2), DATE(2024, 1, 2))", "4")]
        [InlineData("NETWORKDAYS(DATE(2024, 1, 8), DATE(2024, 1, 1))", "")]
        [InlineData("TEXT(WORKDAY(DATE(2024, 1, 5), 3), \"yyyy-MM-dd\")", "2024-01-10")]
        [InlineData("TEXT(WORKDAY(DATE(2024, 1, 1), 5, DATE(2024, 1, 3)), \"yyyy-MM-dd\")", "2024-01-09")]
        [InlineData("TEXT(WORKDAY(DATE(2024, 1, 6), 0), \"yyyy-MM-dd\")", "2024-01-06")]
        [InlineData("TEXT(WORKDAY(DATE(2024, 1, 8), -6), \"yyyy-MM-dd\")", "2023-12-29")]
        [InlineData("TEXT(WORKDAY(DATE(2024, 1, 8), 1.5), \"yyyy-MM-dd\")", "2024-01-09")]
        [InlineData("WEEKDAY(DATE(2024, 1, 7))", "1")]
        [InlineData("WEEKDAY(DATE(2024, 1, 7), 2)", "7")]
        [InlineData("WEEKDAY(DATE(2024, 1, 7), 3)", "6")]
        [InlineData("WEEKDAY(DATE(2024, 1, 8), 12)", "7")]
        [InlineData("WEEKDAY(DATE(2024, 1, 6), 4)", "")]
        [InlineData("TEXT(DATEVALUE(\"2024-02-29\"), \"yyyy-MM-dd\")", "2024-02-29")]
        public void DateAndTimeFunctions(string formula, string expected)
        {
            // WORKDAY from Friday 5 January plus 3 reaches Wednesday 10, and −6 from Monday 8
            // steps back past the weekend to 29 December. An offset of 1.5 moves one day, and 0
            // keeps a Saturday. WEEKDAY of Sunday 7 January is 1 by default, 7 with type 2 and 6
            // with type 3. Type 12 counts Tuesday as 1, which makes Monday 7.
            Assert.Equal(expected, Run(formula));
        }

        /// <summary>
        /// AND and OR treat null as false here, and XOR is true for an odd count of trues.
        /// </summary>
        [Theory]
        [InlineData("IF(2 > 1, \"yes\", \"no\")", "yes")]
        [InlineData("AND(true, null)", "False")]
        [InlineData("OR(false, null)", "False")]
        [InlineData("XOR(true, true, true)", "True")]
        public void LogicalFunctions(string formula, string expected)
        {
            Assert.Equal(expected, Run(formula));
        }

        /// <summary>
        /// ROUND takes half away from zero and ROUNDUP rounds away from zero, while ROUNDDOWN
        /// rounds toward it. A negative TRUNC precision prints empty. MEDIAN, SUM and AVERAGE skip
        /// nulls, so AVERAGE(1, null, 3) is 4 / 2 = 2.
        /// </summary>
        [Theory]
        [InlineData("ROUND(-2.5, 0)", "-3")]
        [InlineData("ROUNDUP(123.451, 2)", "123.46")]
        [InlineData("ROUNDUP(-1.231, 2)", "-1.24")]
        [InlineData("ROUNDDOWN(123.456, 2)", "123.45")]
        [InlineData("ROUNDDOWN(-1.239, 2)", "-1.23")]
        [InlineData("TRUNC(123.456, 2)", "123.45")]
        [InlineData("TRUNC(123.456, -1)", "")]
        [InlineData("MEDIAN(4, 1, 3, 2)", "2.5")]
        [InlineData("MEDIAN(3, null, 1, 2)", "2")]
        [InlineData("SUM(1, null, 3)", "4")]
        [InlineData("SUM(null)", "")]
        [InlineData("AVERAGE(1, null, 3)", "2")]
        public void MathFunctions(string formula, string expected)
        {
            Assert.Equal(expected, Run(formula));
        }

        /// <summary>
        /// Positions start at 1: MID from 3 takes "cd" and REPLACE swaps "bcd" for X. FIND gives 0
        /// when nothing matches. SUBSTITUTE changes only the given occurrence, and leaves the text
        /// alone when that occurrence does not exist. TRIM collapses spaces but keeps the tab.
        /// </summary>
        [Theory]
        [InlineData("MID(\"abcdef\", 3, 2)", "cd")]
        [InlineData("MID(\"abcdef\", 5, 10)", "ef")]
        [InlineData("REPLACE(\"abcdef\", 2, 3, \"X\")", "aXef")]
        [InlineData("REPLACE(\"abc\", 3, 5, \"X\")", "abX")]
        [InlineData("SUBSTITUTE(\"a-a-a\", \"a\", \"b\", 2)", "a-b-a")]
        [InlineData("SUBSTITUTE(\"a-a-a\", \"a\", \"b\")", "b-b-b")]
        [InlineData("SUBSTITUTE(\"a-a-a\", \"a\", \"b\", 4)", "a-a-a")]
        [InlineData("TRIM(\"  a   b \\t c  \")", "a b \t c")]
        [InlineData("LEFT(\"abc\", 5)", "abc")]
        [InlineData("FIND(\"a\", \"abca\", 2)", "4")]
        [InlineData("FIND(\"z\", \"abc\")", "0")]
        [InlineData("FIND(\"a\", \"\")", "0")]
        [InlineData("CHAR(233)", "é")]
        [InlineData("CODE(\"é\")", "233")]
        [InlineData("CONCATENATE(\"John\", \" \", \"Smith\")", "John Smith")]
        [InlineData("NUMBERVALUE(\"1.234,5\", \",\", \".\")", "1234.5")]
        [InlineData("TEXT(1.5)", "1.5")]
        [InlineData("T(1)", "")]
        public void TextFunctions(string formula, string expected)
        {
            Assert.Equal(expected, Run(formula));
        }
    }
}
