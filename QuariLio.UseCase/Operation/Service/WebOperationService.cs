/*
 * Lists the operations a doctor offers on a workplace that are valid for web orders. It loads them
 * through the load port, keeps those valid for the web source and maps each one to an
 * OperationModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.UseCase.Operation.Model;
using QuariLio.UseCase.Operation.Port.Out;

namespace QuariLio.UseCase.Operation.Service
{
    public class WebOperationService : IWebOperationUseCase
    {
        private readonly IOperationLoadPort _loadPort;

        public WebOperationService(IOperationLoadPort loadPort)
        {
            _loadPort = loadPort;
        }

        /// <summary>
        /// ToList runs the filter and the mapping once, before the method returns, rather than
        /// leaving a lazy sequence to the caller.
        /// </summary>
        public async Task<IEnumerable<OperationModel>> GetForDoctorOnWorkplaceAsync(Guid workplaceId, Guid doctorId)
            => (await _loadPort.GetForDoctorOnWorkplaceAsync(doctorId, workplaceId))
                .Where(o => o.IsValid(Domain.Order.Source.Web))
                .Select(OperationModel.FromDomain)
                .ToList();
    }
}
