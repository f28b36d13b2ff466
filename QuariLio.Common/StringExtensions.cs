using System.Globalization;
using System.Linq;
using System.Text;

namespace QuariLio.Common
{
    public static class StringExtensions
    {
        public static string ToCamelCase(this string value)
        {
            if (string.IsNullOrEmpty(value)) return value;
            return char.ToLowerInvariant(value[0]) + value.Substring(1);
        }

        public static string RemoveDiacritics(this string value)
        {
            var chars = value.Normalize(NormalizationForm.FormD)
                .Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark);
            return new string(chars.ToArray()).Normalize(NormalizationForm.FormC);
        }

        public static string RemoveSpaces(this string value)
            => new string(value.Where(c => !char.IsWhiteSpace(c)).ToArray());
    }
}
