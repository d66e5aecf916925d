using System;

namespace TALDAREN.Framework.Expression
{
    /// <summary>
    /// A formula parameter: its name and type and, when the formula runs, its value.
    /// </summary>
    public class ExpressionParameter
    {
        public string Name { get; }
        public Type Type { get; }
        public object Value { get; }

        public ExpressionParameter(string name, Type type, object value = null)
        {
            Name = name;
            Type = type;
            Value = value;
        }
    }
}
