/*
 * Read contract for workplaces, fetched by id or by doctor, with address-only models.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace
{
    public interface IWorkplaceListingUseCase
    {
        Task<WorkplaceDetailModel> GetByIdAsync(Guid id);
        Task<IEnumerable<WorkplaceListingModel>> GetForDoctorAsync(Guid doctorId);

        public class WorkplaceListingModel
        {
            public Guid Id { get; set; }
            public string Street { get; set; }
            public string HouseNr { get; set; }
            public string City { get; set; }
            public string ZIP { get; set; }

            /// <summary>
            /// The method is generic, so one mapping fills either WorkplaceListingModel or
            /// WorkplaceDetailModel. T needs a public parameterless constructor, and a null
            /// workplace fails on the first member access.
            /// </summary>
            public static T FromDomain<T>(Domain.Workplace workplace) where T : WorkplaceListingModel, new()
                => new T
                {
                    Id = workplace.Id,
                    Street = workplace.Street,
                    HouseNr = workplace.HouseNr,
                    City = workplace.City,
                    ZIP = workplace.ZIP
                };
        }

        /// <summary>
        /// Adds no members; ServiceAccountService returns it as the workplace of an account.
        /// </summary>
        public class WorkplaceDetailModel : WorkplaceListingModel
        {
        }
    }
}
