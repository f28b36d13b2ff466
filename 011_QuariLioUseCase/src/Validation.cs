using System.ComponentModel.DataAnnotations;
using QuariLio.Common;
using ValidationException = QuariLio.Common.Exceptions.ValidationException;

namespace QuariLio.UseCase
{
    public static class Validation
    {
        /// <summary>
        /// The birth number, or a ValidationException on the BirthNumber field.
        /// </summary>
        public static BirthNumber ParseBirthNumber(string value)
            => BirthNumber.TryParse(value) ?? throw new ValidationException("Rodné číslo není platné.",
                new[] { new ValidationResult("Rodné číslo není platné.", new[] { "BirthNumber" }) });
    }
}
