/*
 * Creates schedule entries and, through the protected SaveAsync, also serves
 * UpdateScheduleService. SaveAsync checks doctor rights on the command's workplace, builds the
 * time range and rejects overlaps with the doctor's other entries on the same weekday. Only then
 * does it delete any replaced entry and store the new one. The ports are protected so that the
 * subclass can load and delete entries itself.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Domain.DoctorSchedule;
using QuariLio.UseCase.DoctorSchedule.Model;
using QuariLio.UseCase.DoctorSchedule.Port;
using QuariLio.UseCase.Workplace;
using static QuariLio.UseCase.DoctorSchedule.ICreateScheduleEntryUseCase;

namespace QuariLio.UseCase.DoctorSchedule.Service
{
    public class CreateScheduleEntryService : ICreateScheduleEntryUseCase
    {
        protected readonly IWorkplacePermissionsService Permissions;
        protected readonly IScheduleEntryListingPort ListingPort;
        protected readonly IScheduleEntrySavePort SavePort;

        public CreateScheduleEntryService(IWorkplacePermissionsService permissions,
            IScheduleEntryListingPort listingPort, IScheduleEntrySavePort savePort)
        {
            Permissions = permissions;
            ListingPort = listingPort;
            SavePort = savePort;
        }

        /// <summary>
        /// A null replacedId means no stored entry is excluded from the overlap check and nothing
        /// is deleted.
        /// </summary>
        public Task<DoctorScheduleEntryModel> CreateScheduleEntryAsync(CreateScheduleEntryCommand command)
            => SaveAsync(command, null);

        /// <summary>
        /// Checks the entry against the doctor's other entries (all but the replaced one), then
        /// removes the replaced entry and stores the new one.
        /// </summary>
        protected async Task<DoctorScheduleEntryModel> SaveAsync(CreateScheduleEntryCommand command, Guid? replacedId)
        {
            await Permissions.CheckDoctorAsync(command.WorkplaceId);

            // A null TimeRange becomes an InvalidOperationException; under the use case's contract
            // this is the case where the start does not come before the end.
            var range = TimeRange.Of(command.Start, command.End)
                        ?? throw new InvalidOperationException("Začátek musí být před koncem.");

            var others = await ListingPort.GetScheduleForDoctorOnWorkplaceAsync(command.DoctorId, command.WorkplaceId);
            // Only entries on the same weekday are compared. For example, a new Monday 09:00–11:00
            // against a stored Monday 08:00–10:00 throws, while the same times on a Tuesday are
            // skipped. When replacedId is null, e.Id != replacedId holds for every entry.
            if (others != null && others.Any(e => e.Id != replacedId && e.DayOfWeek == command.DayOfWeek &&
                                                  range.CollidesWith(TimeRange.Of(e.StartTime, e.EndTime))))
                throw new InvalidOperationException("Záznam se překrývá s jiným záznamem rozvrhu lékaře.");

            // Deletion waits until every check has passed, so a rejected update leaves the old
            // entry in place.
            if (replacedId.HasValue)
                await SavePort.DeleteAsync(replacedId.Value);

            var created = await SavePort.CreateScheduleEntryAsync(new IScheduleEntrySavePort.CreateScheduleEntryCommand
            {
                DoctorId = command.DoctorId,
                WorkplaceId = command.WorkplaceId,
                OperationCategory = command.OperationCategory,
                DayOfWeek = command.DayOfWeek,
                StartTime = command.Start,
                EndTime = command.End
            });
            return DoctorScheduleEntryModel.FromPort(created);
        }
    }
}
