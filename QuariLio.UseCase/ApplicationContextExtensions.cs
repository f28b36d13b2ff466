using System;
using QuariLio.Common.Exceptions;
using QuariLio.Context;

namespace QuariLio.UseCase
{
    public static class ApplicationContextExtensions
    {
        /// <summary>
        /// The signed-in caller; UnauthorizedAccessException without one.
        /// </summary>
        public static ApplicationUser RequireCaller(this IApplicationContext context)
            => context.CurrentUser ?? throw new UnauthorizedAccessException();

        /// <summary>
        /// The signed-in personal account; ForbiddenAccessException for a service account.
        /// </summary>
        public static PersonalAccountPrincipal RequirePerson(this IApplicationContext context)
            => context.RequireCaller() as PersonalAccountPrincipal ?? throw new ForbiddenAccessException();
    }
}
