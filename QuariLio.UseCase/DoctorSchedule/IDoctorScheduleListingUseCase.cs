using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.DoctorSchedule.Model;

namespace QuariLio.UseCase.DoctorSchedule
{
    public interface IDoctorScheduleListingUseCase
    {
        Task<DoctorScheduleEntryModel> GetById(Guid id);

        /// <summary>
        /// The doctor's entries on the workplace, of one day when the filter names it; empty when there are none.
        /// </summary>
        Task<IEnumerable<DoctorScheduleEntryModel>> GetScheduleForDoctorOnWorkplaceAsync(Guid doctorId,
            Guid workplaceId, DoctorScheduleFilter filter);

        public class DoctorScheduleFilter
        {
            public DayOfWeek? DayOfWeek { get; set; }
        }
    }
}
