using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace
{
    /// <summary>
    /// Checks of the caller against a workplace: UnauthorizedAccessException without a caller,
    /// ForbiddenAccessException for a caller without rights.
    /// </summary>
    public interface IWorkplacePermissionsService
    {
        /// <summary>
        /// The caller is one of the workplace's doctors.
        /// </summary>
        Task CheckDoctorAsync(Guid workplaceId);

        /// <summary>
        /// The caller is one of the workplace's doctors or one of its service accounts.
        /// </summary>
        Task CheckAccessAsync(Guid workplaceId);
    }
}
