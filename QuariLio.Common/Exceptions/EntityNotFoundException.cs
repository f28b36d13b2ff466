using System;

namespace QuariLio.Common.Exceptions
{
    public class EntityNotFoundException : Exception
    {
    }
}
