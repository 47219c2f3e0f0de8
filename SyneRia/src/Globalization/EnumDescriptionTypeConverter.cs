/*
 * An EnumConverter that shows enum members by their DescriptionAttribute text and reads that text
 * back. Strings are matched to members by description or field name. Enum values become their
 * description, and members without one fall back to their name. Other source types go to the base
 * EnumConverter.
 */
namespace SyneRia.Globalization
{
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Reflection;

    public class EnumDescriptionTypeConverter : EnumConverter
    {
        public EnumDescriptionTypeConverter(Type type) : base(type) { }

        public static string GetEnumDescription(Enum value)
        {
            // A combined flags value has no single field, so it is shown by its name.
            var fi = value.GetType().GetField(value.ToString());
            if (fi == null)
            {
                return value.ToString();
            }
            var attributes =
                (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            return (attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }

        public static string GetEnumDescription(Type value, string name)
        {
            var fi = value.GetField(name);
            // A name that is not a field leaves fi null, so the GetCustomAttributes call throws
            // NullReferenceException.
            var attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes.Length > 0) ? attributes[0].Description : name;
        }

        public static object GetEnumValue(Type value, string description)
        {
            var fields = value.GetFields();
            // Fields are checked in the order GetFields returns them, each first by description
            // and then by name. A text equal to one member's description and another's name
            // therefore resolves to whichever field comes first.
            foreach (var field in fields)
            {
                var attributes = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Length > 0 && attributes[0].Description == description)
                {
                    // For a static field the GetValue argument is ignored, so this yields the
                    // boxed enum member.
                    return field.GetValue(field.Name);
                }
                if (field.Name == description)
                {
                    return field.GetValue(field.Name);
                }
            }
            // Text that matches nothing comes back as the same string, not as an enum value.
            return description;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            => sourceType == typeof(string) || TypeDescriptor.GetConverter(typeof(Enum)).CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strVal = value as string;
            var enumVal = value as Enum;
            // Works in both directions: a string becomes an enum value, while an enum becomes its
            // description string.
            return (strVal != null) ? GetEnumValue(EnumType, strVal)
                : (enumVal != null) ? GetEnumDescription(enumVal)
                : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var strVal = value as string;
            var enumVal = value as Enum;

            // A string value here is taken as a member name and turned into that member's
            // description.
            return (enumVal != null && destinationType == typeof(string))
                ? GetEnumDescription(enumVal)
                : (strVal != null && destinationType == typeof(string))
                    ? GetEnumDescription(EnumType, strVal)
                    : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
