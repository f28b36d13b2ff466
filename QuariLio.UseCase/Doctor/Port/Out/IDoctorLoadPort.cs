/*
 * Read access to doctors: all of them, one by id, those of an account, or those of a workplace.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Doctor.Port.Out
{
    public interface IDoctorLoadPort
    {
        Task<IEnumerable<Domain.Doctor>> GetAll();
        Task<Domain.Doctor> GetByIdAsync(Guid id);
        Task<IEnumerable<Domain.Doctor>> GetByAccountIdAsync(Guid accountId);
        Task<IEnumerable<Domain.Doctor>> GetByWorkplaceIdAsync(Guid id);
    }
}
