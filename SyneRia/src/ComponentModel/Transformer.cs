/*
 * Turns a string into a value of a given Type. ConvertFrom runs ConvertUnsafeFrom inside
 * Either.Try, passing FormatException and ArgumentException as the exception types. Enums are
 * checked against their defined members, and strings pass through unchanged. Other types go
 * through Convert.ChangeType with en-US formatting, falling back to the type's TypeDescriptor
 * converter.
 */
namespace SyneRia.ComponentModel
{
    using System;
    using System.ComponentModel;
    using System.Globalization;

    using SyneRia.Core;

    public static class Transformer
    {
        public static Either<Exception, object> ConvertFrom(this Type type, string str) =>
            Either.Try(() => type.ConvertUnsafeFrom(str), typeof(FormatException), typeof(ArgumentException));

        /// <summary>
        /// For types other than enums and string, a null or empty string gives null. A nullable
        /// type is converted as its underlying type, so "5" for int? gives a boxed 5.
        /// </summary>
        static object ConvertUnsafeFrom(this Type type, string src)
        {
            if (type.IsEnum) return type.ParseEnum(src);

            if (typeof(string) == type) return src;

            var t = Nullable.GetUnderlyingType(type) ?? type;
            return string.IsNullOrEmpty(src) ? null : ChangeType(src, t);
        }

        static object ChangeType(string src, Type type)
        {
            try
            {
                // The fixed en-US culture makes "1.5" read as one and a half whatever the current
                // culture is.
                return Convert.ChangeType(src, type, new CultureInfo("en-US"));
            }
            catch (InvalidCastException)
            {
                // When Convert.ChangeType cannot produce the type it throws InvalidCastException.
                // The type's converter then gets a try, and the original exception is rethrown if
                // that gives null.
                var r = type.ConvertFromString(src);
                if (r != null) return r;
                throw;
            }
        }

        static Enum ParseEnum(this Type type, string str)
        {
            // Enum.Parse accepts numeric text such as "42" even with no matching member, so
            // IsDefined turns that case into an ArgumentException.
            var obj = Enum.Parse(type, str);
            if (!Enum.IsDefined(type, obj)) throw new ArgumentException("Value is not defined in Enum");
            return (Enum)obj;
        }

        public static object ConvertFromString(this Type self, string arg)
        {
            var converter = TypeDescriptor.GetConverter(self);
            // Null here signals that the type's converter cannot read strings. ChangeType and
            // ConstructWithArgs both test for it.
            return converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromString(arg) : null;
        }
    }
}
