/*
 * Fetches one operation by id as an OperationModel.
 */
using System;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;

namespace QuariLio.UseCase.Operation
{
    public interface IOperationListingUseCase
    {
        Task<OperationModel> GetOne(Guid id);
    }
}
