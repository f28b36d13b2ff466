/*
 * Read use case for doctors: one by id, all of them, those of a workplace, or those of the
 * caller's account, each returned as DoctorDetailModel.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Doctor
{
    public interface IDoctorListingUseCase
    {
        /// <summary>
        /// Null when no doctor has this id.
        /// </summary>
        Task<DoctorDetailModel> GetByIdAsync(Guid id);
        Task<IEnumerable<DoctorDetailModel>> GetAllAsync();
        /// <summary>
        /// The doctors linked to the given workplace.
        /// </summary>
        Task<IEnumerable<DoctorDetailModel>> GetByWorkplaceIdAsync(Guid workplaceId);

        /// <summary>
        /// The doctors of the caller's account.
        /// </summary>
        Task<IEnumerable<DoctorDetailModel>> GetByCurrentUserAsync();

        public class DoctorDetailModel
        {
            public Guid Id { get; set; }
            public string FirstName { get; set; }
            public string LastName { get; set; }
            public string FullName { get; set; }

            /// <summary>
            /// FullName is copied from the domain doctor as it is, not built here from the two
            /// names.
            /// </summary>
            public static DoctorDetailModel FromDomain(Domain.Doctor doctor)
                => new DoctorDetailModel
                {
                    Id = doctor.Id,
                    FirstName = doctor.FirstName,
                    LastName = doctor.LastName,
                    FullName = doctor.FullName
                };
        }
    }
}
