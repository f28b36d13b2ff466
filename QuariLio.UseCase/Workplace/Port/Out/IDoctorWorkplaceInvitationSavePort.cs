/*
 * Creates, deletes and accepts doctor invitations.
 */
using System;
using System.Threading.Tasks;
using QuariLio.Domain;

namespace QuariLio.UseCase.Workplace.Port.Out
{
    public interface IDoctorWorkplaceInvitationSavePort
    {
        Task<DoctorWorkplaceInvitation> CreateAsync(DoctorWorkplaceInvitation invitation);
        Task DeleteAsync(Guid id);
        /// <summary>
        /// Keyed by code; DoctorWorkplaceService checks the expiry and the caller before calling
        /// it.
        /// </summary>
        Task AcceptInvitationAsync(Guid code);
    }
}
