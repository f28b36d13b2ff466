using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace QuariLio.Common.Exceptions
{
    public class ValidationException : Exception
    {
        public IEnumerable<ValidationResult> Results { get; }

        public ValidationException(string message, IEnumerable<ValidationResult> results) : base(message)
        {
            Results = results;
        }
    }
}
