using System;

namespace QuariLio.Common.Exceptions
{
    public class DuplicateUserNameException : Exception
    {
        public DuplicateUserNameException()
        {
        }

        public DuplicateUserNameException(string message) : base(message)
        {
        }
    }
}
