using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;

namespace QuariLio.UseCase.Operation
{
    public interface IOperationManagementListingUseCase
    {
        /// <summary>
        /// The default operations, bound to no doctor or workplace.
        /// </summary>
        Task<IEnumerable<OperationModel>> GetUnassignedAsync();

        Task<IEnumerable<OperationModel>> GetForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId);

        /// <summary>
        /// The workplace's operations whose code the doctor has not taken over yet.
        /// </summary>
        Task<IEnumerable<OperationModel>> GetMissingForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId);
    }
}
