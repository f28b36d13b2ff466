/*
 * Read side of schedule storage, which returns one entry by id or all of a doctor's entries on a
 * workplace, as records with StartTime and EndTime that DoctorScheduleEntryModel.FromPort
 * converts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static QuariLio.Domain.Operation;

namespace QuariLio.UseCase.DoctorSchedule.Port
{
    public interface IScheduleEntryListingPort
    {
        /// <summary>
        /// The services in this document treat a null result as a missing entry.
        /// </summary>
        Task<ScheduleEntryModel> GetById(Guid id);

        /// <summary>
        /// Null when the doctor has no entries on that workplace.
        /// </summary>
        Task<IEnumerable<ScheduleEntryModel>> GetScheduleForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId);

        public class ScheduleEntryModel
        {
            public Guid Id { get; set; }
            public Guid DoctorId { get; set; }
            public Guid WorkplaceId { get; set; }
            public OperationCategory OperationCategory { get; set; }
            public DayOfWeek DayOfWeek { get; set; }
            public TimeSpan StartTime { get; set; }
            public TimeSpan EndTime { get; set; }
        }
    }
}
