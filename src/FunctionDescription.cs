using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TALDAREN.Framework.Expression.Attributes;

namespace TALDAREN.Framework.Expression
{
    /// <summary>
    /// One function as a help screen shows it, read from its FunctionDescriptionAttribute and
    /// its parameters' ParameterDescriptionAttribute.
    /// </summary>
    public class FunctionDescription
    {
        public string Name { get; }
        public string Type { get; }
        public string Comment { get; }
        public string Example { get; }
        public bool Hidden { get; }
        /// <summary>
        /// Each parameter's name and comment, in the order the function takes them.
        /// </summary>
        public IReadOnlyList<KeyValuePair<string, string>> Parameters { get; }

        public FunctionDescription(MethodInfo method, FunctionDescriptionAttribute attribute)
        {
            Name = method.Name;
            Type = attribute.Type;
            Comment = attribute.Comment;
            Example = attribute.Example;
            Hidden = attribute.Hidden;
            Parameters = method.GetParameters()
                .Select(x => KeyValuePair.Create(x.Name, x.GetCustomAttribute<ParameterDescriptionAttribute>()?.Comment))
                .ToArray();
        }
    }
}
