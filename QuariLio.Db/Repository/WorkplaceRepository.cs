/*
 * Saves workplaces and their doctor assignments through an Entity Framework Core context, and
 * records when a workplace's terminal was last seen. Lookups use no-tracking queries and map
 * entities to domain objects. Changes are made to tracked entities and saved with one
 * SaveChangesAsync per operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Db.Entity;
using QuariLio.UseCase.Workplace.Port.Out;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
    /// <summary>
    /// Fixes the context type to SmartLineDbContext for callers that need no derived context.
    /// </summary>
    public class WorkplaceRepository : WorkplaceRepository<SmartLineDbContext>
    {
        public WorkplaceRepository(SmartLineDbContext db) : base(db)
        {
        }
    }

    public class WorkplaceRepository<T> : IWorkplaceSavePort,
        IWorkplaceLoadPort, UseCase.PingPong.Port.IPingPongPort
        where T : SmartLineDbContext
    {
        private readonly T _db;

        public WorkplaceRepository(T db)
        {
            _db = db;
        }

        public async Task<Domain.Workplace> CreateAsync(Domain.Workplace workplace)
        {
            var model = Workplace.FromDomain(workplace);
            _db.Workplaces.Add(model);
            await _db.SaveChangesAsync();
            // The result is mapped from the saved entity, so any values set during saving are
            // included.
            return model.ToDomain();
        }

        public async Task AssignDoctorAsync(Guid doctorId, Guid workplaceId)
        {
            // A link row is added without checking whether the same doctor and workplace pair
            // already exists.
            var doctorWorkplace = new DoctorWorkplace
            {
                DoctorId = doctorId,
                WorkplaceId = workplaceId
            };
            _db.DoctorsWorkplaces.Add(doctorWorkplace);
            await _db.SaveChangesAsync();
        }

        public async Task RemoveDoctorAsync(Guid doctorId, Guid workplaceId)
        {
            // SingleOrDefaultAsync throws if more than one link row matches. A missing link
            // returns without saving.
            var doctorWorkplace = await _db.DoctorsWorkplaces.SingleOrDefaultAsync(
                dw => dw.DoctorId == doctorId && dw.WorkplaceId == workplaceId
            );
            if (doctorWorkplace == null)
                return;
            _db.DoctorsWorkplaces.Remove(doctorWorkplace);
            await _db.SaveChangesAsync();
        }

        public async Task<Domain.Workplace> GetByIdAsync(Guid workplaceId)
        {
            var workplace = await _db.Workplaces.AsNoTracking().FirstOrDefaultAsync(w => w.Id == workplaceId);
            return workplace?.ToDomain();
        }

        public Task<IEnumerable<Domain.Workplace>> GetByDoctorIdAsync(Guid doctorId)
            => GetByDoctorIdsAsync(new[] {doctorId});

        /// <summary>
        /// Each matching link row yields its workplace. A workplace linked to several of the given
        /// doctors therefore appears once per link.
        /// </summary>
        public async Task<IEnumerable<Domain.Workplace>> GetByDoctorIdsAsync(IEnumerable<Guid> doctorIds)
        {
            var workplaces = await _db.DoctorsWorkplaces.AsNoTracking()
                .Include(dw => dw.Workplace)
                .Where(dw => doctorIds.Contains(dw.DoctorId))
                .Select(dw => dw.Workplace)
                .ToListAsync();
            return workplaces.Select(w=>w.ToDomain());
        }
        
        public async Task UpdateTerminalStatusAsync(Guid workplaceId)
        {
            // A tracked lookup lets the timestamp change be saved. An unknown workplace id does
            // nothing.
            var entity = await _db.Workplaces.FirstOrDefaultAsync(w => w.Id == workplaceId);
            if (entity == null)
                return;
            entity.TerminalLastSeenAt = DateTime.UtcNow;
            await _db.SaveChangesAsync();
        }

        public async Task<DateTime?> GetTerminalStatusAsync(Guid workplaceId)
        {
            var entity = await _db.Workplaces.AsNoTracking().FirstOrDefaultAsync(w => w.Id == workplaceId);
            // The result is null when no workplace has this id.
            return entity?.TerminalLastSeenAt;
        }
    }
}
