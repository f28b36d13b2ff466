/*
 * Reads doctor invitations by workplace, by code or by id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.Domain;

namespace QuariLio.UseCase.Workplace.Port.Out
{
    public interface IDoctorWorkplaceInvitationLoadPort
    {
        Task<IEnumerable<DoctorWorkplaceInvitation>> GetForWorkplaceAsync(Guid workplaceId);
        /// <summary>
        /// Looks an invitation up by the code from the mailed link; the service checks the expiry
        /// itself.
        /// </summary>
        Task<DoctorWorkplaceInvitation> GetByCode(Guid code);
        Task<DoctorWorkplaceInvitation> GetById(Guid id);
    }
}
