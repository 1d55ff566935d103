/*
 * Returns an enum value's [Description] text, found by reflection on its field, or else its name.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Common.Extensions
{
    public static class EnumerationExtensions
    {
        // the [Description] text, else the name
        public static string Description(this Enum value)
        {
            // Combined flags and undefined numbers have no matching field, so their ToString text
            // is returned.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute da = fi == null ? null : fi.GetCustomAttribute<DescriptionAttribute>();
            return da != null ? da.Description : value.ToString();
        }
    }
}
