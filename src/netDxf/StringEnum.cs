/*
 * Lets enum members carry text through StringValueAttribute and reads that text back by
 * reflection.
 */
using System;
using System.Reflection;

namespace PelroVan.Addin.swPwrPak.netDxf
{
    /// <summary>
    /// Text attached to an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        private readonly string value;

        public StringValueAttribute(string value)
        {
            this.value = value;
        }

        public string Value
        {
            get { return this.value; }
        }
    }

    /// <summary>
    /// Reads the StringValueAttribute of an enum member.
    /// </summary>
    public static class StringEnum
    {
        public static string GetStringValue(Enum value)
        {
            // The field is looked up by the member name that ToString() gives.
            FieldInfo field = value.GetType().GetField(value.ToString());
            StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
            // Only the first attribute counts; a member without one gives null.
            return attributes.Length > 0 ? attributes[0].Value : null;
        }
    }
}
