using System;
using System.Linq;

namespace QuariLio.Common
{
    /// <summary>
    /// Czech birth number (rodné číslo): YYMMDD and a 3-digit suffix before 1954, or a 4-digit suffix
    /// with the whole number divisible by 11; women have 50 added to the month, and 20 or 70 may be
    /// added when a day's numbers run out.
    /// </summary>
    public sealed class BirthNumber : IEquatable<BirthNumber>
    {
        private readonly string _digits;

        private BirthNumber(string digits)
        {
            _digits = digits;
        }

        public static BirthNumber TryParse(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;

            var digits = value.Trim();
            if (digits.Length > 6 && digits[6] == '/') digits = digits.Remove(6, 1);
            if (digits.Length is not (9 or 10) || !digits.All(char.IsAsciiDigit)) return null;

            var yy = int.Parse(digits.Substring(0, 2));
            var month = int.Parse(digits.Substring(2, 2));
            var day = int.Parse(digits.Substring(4, 2));

            int year;
            if (digits.Length == 9)
            {
                if (yy >= 54) return null;
                year = 1900 + yy;
            }
            else
            {
                if (long.Parse(digits) % 11 != 0) return null;
                year = yy < 54 ? 2000 + yy : 1900 + yy;
            }

            if (month > 70) month -= 70;
            else if (month > 50) month -= 50;
            else if (month > 20) month -= 20;

            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month)) return null;

            return new BirthNumber(digits);
        }

        public override string ToString() => _digits;

        public bool Equals(BirthNumber other) => other is not null && _digits == other._digits;

        public override bool Equals(object obj) => Equals(obj as BirthNumber);

        public override int GetHashCode() => _digits.GetHashCode();
    }
}
