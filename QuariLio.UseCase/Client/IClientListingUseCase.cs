/*
 * Read use case for the clients of the caller's account. Each client is returned as
 * ClientDetailModel, a flat copy of a domain client.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Client
{
    public interface IClientListingUseCase
    {
        /// <summary>
        /// A client of the caller's account, null when there is none with this id.
        /// </summary>
        Task<ClientDetailModel> GetByIdAsync(Guid id);

        /// <summary>
        /// All clients linked to the signed-in personal account.
        /// </summary>
        Task<IEnumerable<ClientDetailModel>> GetForCurrentUserAsync();

        public class ClientDetailModel
        {
            public Guid Id { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string BirthNumber { get; set; }

            /// <summary>
            /// BirthNumber is turned into its string form, or stays null when the client has none.
            /// </summary>
            public static ClientDetailModel FromDomain(Domain.Client client)
                => new ClientDetailModel
                {
                    Id = client.Id,
                    FirstName = client.FirstName,
                    LastName = client.LastName,
                    BirthNumber = client.BirthNumber?.ToString()
                };
        }
    }
}
