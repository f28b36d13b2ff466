using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.WorkplaceClient
{
    public interface IWorkplaceClientCreateUseCase
    {
        /// <summary>
        /// Finds or creates the client by birth number and creates or updates its record on the workplace.
        /// </summary>
        Task<CreateOrUpdateWorkplaceClientResult> CreateOrUpdateAsync(CreateOrUpdateWorkplaceClientCommand command);

        public class CreateOrUpdateWorkplaceClientCommand
        {
            public Guid WorkplaceId { get; set; }
            [Required] public string BirthNumber { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string Note { get; set; }
            public bool IsRegistered { get; set; }
        }

        public class CreateOrUpdateWorkplaceClientResult
        {
            public Guid Id { get; set; }
            public bool Created { get; set; }
        }
    }
}
