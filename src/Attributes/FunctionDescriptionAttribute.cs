/*
 * Marks a method as an expression function and carries its type label, comment, example and a
 * hidden flag.
 */
using System;

namespace TALDAREN.Framework.Expression.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class FunctionDescriptionAttribute : Attribute
    {
        public string Type { get; set; }
        public string Comment { get; set; }
        public string Example { get; set; }
        public bool Hidden { get; set; }

        /// <summary>
        /// Only Type is required, and the other properties are set with named arguments.
        /// </summary>
        public FunctionDescriptionAttribute(string type)
        {
            Type = type;
        }
    }
}
