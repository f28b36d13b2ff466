/*
 * Write side of schedule storage, which stores a new entry from fields without an id and deletes
 * one by id; the services change an entry by deleting it and creating a new one.
 */
using System;
using System.Threading.Tasks;
using static QuariLio.Domain.Operation;

namespace QuariLio.UseCase.DoctorSchedule.Port
{
    public interface IScheduleEntrySavePort
    {
        Task<CreateScheduleEntryResult> CreateScheduleEntryAsync(CreateScheduleEntryCommand command);
        Task DeleteAsync(Guid id);

        public class CreateScheduleEntryCommand
        {
            public Guid DoctorId { get; set; }
            public Guid WorkplaceId { get; set; }
            public OperationCategory OperationCategory { get; set; }
            public DayOfWeek DayOfWeek { get; set; }
            public TimeSpan StartTime { get; set; }
            public TimeSpan EndTime { get; set; }
        }

        /// <summary>
        /// Derives from the listing model, so a created entry carries its new Id and converts
        /// through DoctorScheduleEntryModel.FromPort.
        /// </summary>
        public class CreateScheduleEntryResult : IScheduleEntryListingPort.ScheduleEntryModel
        {
        }
    }
}
