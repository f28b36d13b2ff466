using System;

namespace QuariLio.Common.Exceptions
{
    public class ForbiddenAccessException : Exception
    {
        /// <summary>
        /// Without a message of its own, so the API answers with its default text.
        /// </summary>
        public ForbiddenAccessException() : base(string.Empty)
        {
        }
    }
}
