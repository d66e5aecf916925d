using System;
using TALDAREN.Framework.Expression;
using TALDAREN.Framework.Expression.Functions;

// A caller's part: join the interpreter to the shipped functions, then prepare, check, build and
// run one formula.
var interpreter = new ExpressionInterpreter(new ContextFunctionsProvider());
var formula = interpreter.PrepareExpression("IF(score > 60, \"pass\", \"fail\")", null);
Console.WriteLine($"prepared: {formula}");
Console.WriteLine($"parameters: {string.Join(", ", interpreter.DetectParameter(formula, null))}");

var score = new ExpressionParameter("score", typeof(decimal?));
var verify = interpreter.VerifyExpression(formula, typeof(string), score);
Console.WriteLine($"valid: {verify.IsValid}");

var expression = interpreter.Build<string>(formula, score);
foreach (var value in new[] { 80m, 60m, 45.5m })
{
    Console.WriteLine($"score {value}: {expression.Execute(new ExpressionParameter("score", typeof(decimal?), value))}");
}
