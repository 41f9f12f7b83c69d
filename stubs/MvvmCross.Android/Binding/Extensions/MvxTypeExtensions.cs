// Stand-in for MvvmCross.Binding.Extensions.MvxTypeExtensions (MvvmCross binding): makes a bound value fit the
// type of the property it goes into.
using System;
using System.Globalization;
using System.Reflection;

namespace MvvmCross.Binding.Extensions
{
    /// <summary>
    /// Value conversion and property lookup used by source and target bindings.
    /// </summary>
    public static class MvxTypeExtensions
    {
        /// <summary>
        /// The value as the type: null gives the type's default, text becomes numbers, enums or booleans,
        /// anything becomes text through ToString, numbers change kind. Throws when it cannot be converted.
        /// </summary>
        public static object MakeSafeValue(this Type type, object value)
        {
            if (value == null)
            {
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(string))
            {
                return value.ToString();
            }
            if (underlying.IsEnum)
            {
                return value is string text ? Enum.Parse(underlying, text, true) : Enum.ToObject(underlying, value);
            }
            if (value is string empty && empty.Length == 0 && underlying.IsValueType)
            {
                return Nullable.GetUnderlyingType(type) != null ? null : Activator.CreateInstance(underlying);
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(underlying))
            {
                return Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
            }
            if (underlying == typeof(object))
            {
                return value;
            }
            throw new InvalidCastException($"Cannot convert {value.GetType().Name} to {type.Name}");
        }

        /// <summary>
        /// The public instance property of that name declared nearest to the type (a property hidden with
        /// 'new' gives the hiding one); null when there is none.
        /// </summary>
        public static PropertyInfo FindProperty(this Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property;
                }
            }
            foreach (var face in type.GetInterfaces())
            {
                var property = face.GetProperty(name);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }

        /// <summary>
        /// The public instance event of that name; null when there is none.
        /// </summary>
        public static EventInfo FindEvent(this Type type, string name)
        {
            return type.GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
        }
    }
}
