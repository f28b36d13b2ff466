using System;

namespace QuariLio.Common.Exceptions
{
    public class DuplicateUserNameException : Exception
    {
        /// <summary>
        /// Without a message of its own, so the API answers with its default text.
        /// </summary>
        public DuplicateUserNameException() : base(string.Empty)
        {
        }
    }
}
