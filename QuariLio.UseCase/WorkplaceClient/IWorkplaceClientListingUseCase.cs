using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.WorkplaceClient
{
    public interface IWorkplaceClientListingUseCase
    {
        Task<WorkplaceClientDetailModel> GetByIdAsync(Guid id);
        Task<IEnumerable<WorkplaceClientListingModel>> GetForWorkplaceAsync(Guid workplaceId);

        public class WorkplaceClientListingModel
        {
            public Guid Id { get; set; }
            public Guid WorkplaceId { get; set; }
            public Guid ClientId { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string BirthNumber { get; set; }
            public bool IsRegistered { get; set; }

            public static T FromDomain<T>(Domain.WorkplaceClient client) where T : WorkplaceClientListingModel, new()
                => new T
                {
                    Id = client.Id,
                    WorkplaceId = client.WorkplaceId,
                    ClientId = client.ClientId,
                    FirstName = client.FirstName,
                    LastName = client.LastName,
                    BirthNumber = client.BirthNumber?.ToString(),
                    IsRegistered = client.IsRegistered
                };
        }

        public class WorkplaceClientDetailModel : WorkplaceClientListingModel
        {
            public string Note { get; set; }
        }
    }
}
