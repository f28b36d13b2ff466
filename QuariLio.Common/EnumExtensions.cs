using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace QuariLio.Common
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's [Display(Name)], else its name.
        /// </summary>
        public static string GetDisplayName<T>(this T value) where T : struct, IConvertible
        {
            var name = value.ToString();
            var member = typeof(T).GetField(name);
            return member?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name;
        }
    }
}
