using System.Collections.Generic;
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

        /// <summary>
        /// Checks the object's data annotations; ValidationException with every failure.
        /// </summary>
        public static void Validate(object instance)
        {
            var results = new List<ValidationResult>();
            if (!Validator.TryValidateObject(instance, new ValidationContext(instance), results, true))
                throw new ValidationException("Opravte prosím chyby ve formuláři.", results);
        }
    }
}
