/*
 * Creates workplaces and links doctors to them or unlinks them.
 */
using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace.Port.Out
{
    public interface IWorkplaceSavePort
    {
        Task<Domain.Workplace> CreateAsync(Domain.Workplace workplace);
        Task AssignDoctorAsync(Guid doctorId, Guid workplaceId);
        /// <summary>
        /// The doctor id comes first and the workplace id second.
        /// </summary>
        Task RemoveDoctorAsync(Guid doctorId, Guid workplaceId);
    }
}
