/*
 * Reads, creates and deletes a doctor's weekly schedule entries in the database context passed to
 * the constructor, and converts stored entities to listing-port models. A new entry gets a fresh
 * Guid and is saved at once. A delete first looks the entry up by id. Each write saves changes
 * itself, so callers need no separate commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Db.Entity;
using QuariLio.Db.Entity.Converter;
using QuariLio.UseCase.DoctorSchedule.Port;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
public class DoctorScheduleEntryRepository<T> : IScheduleEntryListingPort,
    IScheduleEntrySavePort where T : SmartLineDbContext
{
    /// <summary>
    /// Every method shares this context. Because SaveChangesAsync runs on it, any other changes
    /// pending in the same context are saved along with each write.
    /// </summary>
    private readonly T _db;

    public DoctorScheduleEntryRepository(T db) => _db = db;

    public async Task<IScheduleEntryListingPort.ScheduleEntryModel> GetById(Guid id)
    {
        // This is a tracked query, unlike the listing query below. It yields null when no entry
        // has this id.
        var entry = await _db.DoctorScheduleEntries.FirstOrDefaultAsync(e => e.Id == id);

        return entry == null ? null : DoctorScheduleEntryConverter.EntityToModel(entry);
    }

    public async Task<IEnumerable<IScheduleEntryListingPort.ScheduleEntryModel>> GetScheduleForDoctorOnWorkplaceAsync(Guid doctorId,
        Guid workplaceId)
    {
        var result = await _db.DoctorScheduleEntries.AsNoTracking()
            .Where(e => e.DoctorId == doctorId && e.WorkplaceId == workplaceId)
            .ToListAsync();

        // When nothing matches, callers get null rather than an empty sequence, so they must check
        // for null before enumerating.
        if (result == null || result.Count == 0)
        {
            return null;
        }

        // Conversion is deferred: EntityToModel runs for each entity every time the returned
        // sequence is enumerated.
        return result.Select(DoctorScheduleEntryConverter.EntityToModel);
    }

    public async Task<IScheduleEntrySavePort.CreateScheduleEntryResult> CreateScheduleEntryAsync(
        IScheduleEntrySavePort.CreateScheduleEntryCommand command)
    {
        // The id is generated here rather than taken from the command; the result below reports it
        // back to the caller.
        var entity = new DoctorScheduleEntry()
        {
            Id = Guid.NewGuid(),
            DoctorId = command.DoctorId,
            WorkplaceId = command.WorkplaceId,
            DayOfWeek = command.DayOfWeek,
            OperationCategory = command.OperationCategory,
            StartTime = command.StartTime,
            EndTime = command.EndTime
        };

        await _db.DoctorScheduleEntries.AddAsync(entity);

        await _db.SaveChangesAsync();

        return new IScheduleEntrySavePort.CreateScheduleEntryResult()
        {
            Id = entity.Id,
            DoctorId = entity.DoctorId,
            WorkplaceId = entity.WorkplaceId,
            DayOfWeek = entity.DayOfWeek,
            OperationCategory = entity.OperationCategory,
            StartTime = entity.StartTime,
            EndTime = entity.EndTime
        };
    }

    public async Task DeleteAsync(Guid id)
    {
        var scheduleEntry = await _db.DoctorScheduleEntries.FirstOrDefaultAsync(e => e.Id == id);

        // An unknown id is ignored, and no save is made.
        if (scheduleEntry != null)
        {
            _db.DoctorScheduleEntries.Remove(scheduleEntry);
            await _db.SaveChangesAsync();
        }
    }
}
}
