/*
 * Use-case view of a schedule entry, built from the listing port's record by FromPort and returned
 * by the create, update and listing services.
 */
using System;
using QuariLio.UseCase.DoctorSchedule.Port;
using static QuariLio.Domain.Operation;

namespace QuariLio.UseCase.DoctorSchedule.Model
{
    /// <summary>
    /// A weekly schedule entry; Start and End are times of day in UTC.
    /// </summary>
    public class DoctorScheduleEntryModel
    {
        public Guid Id { get; set; }
        public Guid DoctorId { get; set; }
        public Guid WorkplaceId { get; set; }
        public OperationCategory OperationCategory { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }

        /// <summary>
        /// Only the time fields change name, with StartTime and EndTime becoming Start and End;
        /// every other field copies across by the same name.
        /// </summary>
        public static DoctorScheduleEntryModel FromPort(IScheduleEntryListingPort.ScheduleEntryModel entry)
            => new DoctorScheduleEntryModel
            {
                Id = entry.Id,
                DoctorId = entry.DoctorId,
                WorkplaceId = entry.WorkplaceId,
                OperationCategory = entry.OperationCategory,
                DayOfWeek = entry.DayOfWeek,
                Start = entry.StartTime,
                End = entry.EndTime
            };
    }
}
