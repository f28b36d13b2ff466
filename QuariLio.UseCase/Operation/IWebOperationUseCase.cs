using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;

namespace QuariLio.UseCase.Operation
{
    public interface IWebOperationUseCase
    {
        /// <summary>
        /// The doctor's operations on the workplace offered on the web.
        /// </summary>
        Task<IEnumerable<OperationModel>> GetForDoctorOnWorkplaceAsync(Guid workplaceId, Guid doctorId);
    }
}
