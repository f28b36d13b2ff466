/*
 * Adds updating and deleting to CreateScheduleEntryService, so an update passes the same checks as
 * creating an entry.
 */
using System;
using System.Threading.Tasks;
using QuariLio.UseCase.DoctorSchedule.Model;
using QuariLio.UseCase.DoctorSchedule.Port;
using QuariLio.UseCase.Workplace;

namespace QuariLio.UseCase.DoctorSchedule.Service
{
    public class UpdateScheduleService : CreateScheduleEntryService, IUpdateScheduleUseCase
    {
        public UpdateScheduleService(IWorkplacePermissionsService permissions,
            IScheduleEntryListingPort listingPort, IScheduleEntrySavePort savePort)
            : base(permissions, listingPort, savePort)
        {
        }

        public async Task<DoctorScheduleEntryModel> UpdateScheduleEntryAsync(Guid id,
            IUpdateScheduleUseCase.UpdateScheduleEntryCommand command)
        {
            var entry = await ListingPort.GetById(id) ?? throw new InvalidOperationException("Záznam rozvrhu nebyl nalezen.");
            // Doctor rights are checked here on the entry's current workplace and again in
            // SaveAsync on the command's workplace, so moving an entry needs rights on both.
            await Permissions.CheckDoctorAsync(entry.WorkplaceId);

            // Passing the id excludes the old entry from the overlap check and has SaveAsync
            // delete it; the returned entry has a new id.
            return await SaveAsync(command, id);
        }

        public async Task DeleteEntryAsync(Guid id)
        {
            var entry = await ListingPort.GetById(id);
            // A missing entry is not an error: the delete returns without checking any rights.
            if (entry == null)
                return;

            await Permissions.CheckDoctorAsync(entry.WorkplaceId);
            await SavePort.DeleteAsync(id);
        }
    }
}
