/*
 * Reads workplaces by id, by one doctor or by several doctors.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace.Port.Out
{
    public interface IWorkplaceLoadPort
    {
        /// <summary>
        /// DoctorWorkplaceService uses it for the address in invitation mails.
        /// </summary>
        Task<Domain.Workplace> GetByIdAsync(Guid workplaceId);
        Task<IEnumerable<Domain.Workplace>> GetByDoctorIdAsync(Guid doctorId);
        Task<IEnumerable<Domain.Workplace>> GetByDoctorIdsAsync(IEnumerable<Guid> doctorIds);
    }
}
