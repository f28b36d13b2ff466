/*
 * Use case for changing a client's first and last names. The client is named by ClientId and the
 * command carries the new names.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Client
{
    public interface IClientProfileUpdateUseCase
    {
        /// <summary>
        /// Renames a client of the caller's account.
        /// </summary>
        Task UpdateProfileAsync(UpdateProfileCommand command);

        public class UpdateProfileCommand
        {
            public Guid ClientId { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
        }
    }
}
