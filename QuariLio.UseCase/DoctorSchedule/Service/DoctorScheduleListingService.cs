/*
 * Reads schedule entries for callers with access to the workplace and converts the port's records
 * to DoctorScheduleEntryModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.UseCase.DoctorSchedule.Model;
using QuariLio.UseCase.DoctorSchedule.Port;
using QuariLio.UseCase.Workplace;

namespace QuariLio.UseCase.DoctorSchedule.Service
{
    public class DoctorScheduleListingService : IDoctorScheduleListingUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IScheduleEntryListingPort _listingPort;

        public DoctorScheduleListingService(IWorkplacePermissionsService permissions, IScheduleEntryListingPort listingPort)
        {
            _permissions = permissions;
            _listingPort = listingPort;
        }

        public async Task<DoctorScheduleEntryModel> GetById(Guid id)
        {
            // The entry is loaded before the access check because its WorkplaceId is the value
            // being checked; a missing id throws InvalidOperationException.
            var entry = await _listingPort.GetById(id) ?? throw new InvalidOperationException("Záznam rozvrhu nebyl nalezen.");

            await _permissions.CheckAccessAsync(entry.WorkplaceId);
            return DoctorScheduleEntryModel.FromPort(entry);
        }

        public async Task<IEnumerable<DoctorScheduleEntryModel>> GetScheduleForDoctorOnWorkplaceAsync(Guid doctorId,
            Guid workplaceId, IDoctorScheduleListingUseCase.DoctorScheduleFilter filter)
        {
            await _permissions.CheckAccessAsync(workplaceId);

            // The port returns null for a doctor without entries, so an empty sequence takes its
            // place and the result is an empty list.
            var entries = await _listingPort.GetScheduleForDoctorOnWorkplaceAsync(doctorId, workplaceId)
                          ?? Enumerable.Empty<IScheduleEntryListingPort.ScheduleEntryModel>();
            // A null filter or a null DayOfWeek keeps every day. Entries are sorted by the
            // DayOfWeek enum, where Sunday is lowest, and then by start time. For example, Monday
            // 14:00, Sunday 09:00 and Monday 08:00 come out as Sunday 09:00, Monday 08:00, Monday
            // 14:00.
            return entries
                .Where(e => filter?.DayOfWeek == null || e.DayOfWeek == filter.DayOfWeek)
                .OrderBy(e => e.DayOfWeek).ThenBy(e => e.StartTime)
                .Select(DoctorScheduleEntryModel.FromPort)
                .ToList();
        }
    }
}
