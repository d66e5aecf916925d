/*
 * Attaches an optional comment to a method parameter; Comment stays null when none is given.
 */
using System;

namespace TALDAREN.Framework.Expression.Attributes
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class ParameterDescriptionAttribute : Attribute
    {
        public string Comment { get; }
        public ParameterDescriptionAttribute(string comment = null)
        {
            Comment = comment;
        }
    }
}
