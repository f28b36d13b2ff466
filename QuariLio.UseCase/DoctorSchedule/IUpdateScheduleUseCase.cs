using System;
using System.Threading.Tasks;
using QuariLio.UseCase.DoctorSchedule.Model;

namespace QuariLio.UseCase.DoctorSchedule
{
    public interface IUpdateScheduleUseCase
    {
        /// <summary>
        /// Replaces the entry under the same rules as creating one; the replacement gets a new id.
        /// </summary>
        Task<DoctorScheduleEntryModel> UpdateScheduleEntryAsync(Guid id, UpdateScheduleEntryCommand command);

        Task DeleteEntryAsync(Guid id);

        public class UpdateScheduleEntryCommand : ICreateScheduleEntryUseCase.CreateScheduleEntryCommand
        {
            public new static UpdateScheduleEntryCommand FromDoctorScheduleEntryModel(DoctorScheduleEntryModel model)
                => Fill(new UpdateScheduleEntryCommand(), model);
        }
    }
}
