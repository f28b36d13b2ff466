/*
 * Defines the use case that creates a weekly schedule entry, along with its command, which mirrors
 * DoctorScheduleEntryModel without the Id. Commands are built from a model through the protected
 * Fill helper, and IUpdateScheduleUseCase.UpdateScheduleEntryCommand reuses that helper with its
 * own type.
 */
using System;
using System.Threading.Tasks;
using QuariLio.UseCase.DoctorSchedule.Model;
using static QuariLio.Domain.Operation;

namespace QuariLio.UseCase.DoctorSchedule
{
    public interface ICreateScheduleEntryUseCase
    {
        /// <summary>
        /// Start must come before end, and the entry may not overlap the doctor's other entries on
        /// the workplace that day.
        /// </summary>
        Task<DoctorScheduleEntryModel> CreateScheduleEntryAsync(CreateScheduleEntryCommand command);

        public class CreateScheduleEntryCommand
        {
            public Guid DoctorId { get; set; }
            public Guid WorkplaceId { get; set; }
            public OperationCategory OperationCategory { get; set; }
            public DayOfWeek DayOfWeek { get; set; }
            public TimeSpan Start { get; set; }
            public TimeSpan End { get; set; }

            public static CreateScheduleEntryCommand FromDoctorScheduleEntryModel(DoctorScheduleEntryModel model)
                => Fill(new CreateScheduleEntryCommand(), model);

            /// <summary>
            /// The method is generic over T so that a derived command is filled and returned as its
            /// own type without a cast. It copies every model field except Id, which an update
            /// receives as a separate argument.
            /// </summary>
            protected static T Fill<T>(T command, DoctorScheduleEntryModel model) where T : CreateScheduleEntryCommand
            {
                command.DoctorId = model.DoctorId;
                command.WorkplaceId = model.WorkplaceId;
                command.OperationCategory = model.OperationCategory;
                command.DayOfWeek = model.DayOfWeek;
                command.Start = model.Start;
                command.End = model.End;
                return command;
            }
        }
    }
}
