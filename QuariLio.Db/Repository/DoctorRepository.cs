/*
 * Stores and reads doctors in an Entity Framework Core context, converting between the persistence
 * entity and Domain.Doctor. The generic class does the work for any context type derived from
 * SmartLineDbContext, and the non-generic subclass only fixes that type to SmartLineDbContext
 * itself. Reads use untracked queries and return null or an empty sequence when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.UseCase.Doctor.Port.Out;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
    /// <summary>
    /// Repozitář nad neparametrizovaným kontextem.
    /// Proto je nutné mít i parametrizovanou variantu.
    /// </summary>
    public class DoctorRepository : DoctorRepository<SmartLineDbContext>
    {
        public DoctorRepository(SmartLineDbContext db) : base(db)
        {
        }
    }

    public class DoctorRepository<T> : IDoctorSavePort, IDoctorLoadPort where T : SmartLineDbContext
    {
        private readonly T _db;

        public DoctorRepository(T db)
        {
            _db = db;
        }

        public async Task<Domain.Doctor> CreateAsync(Domain.Doctor doctor)
        {
            var model = Entity.Doctor.FromDomain(doctor);
            _db.Doctors.Add(model);
            await _db.SaveChangesAsync();
            return model.ToDomain();
        }

        public async Task<IEnumerable<Domain.Doctor>> GetAll()
        {
            // The untracked list is materialized first, and each entity is then mapped to the
            // domain type in memory.
            return (await _db.Doctors.AsNoTracking().ToListAsync()).Select(d => d.ToDomain());
        }

        public async Task<Domain.Doctor> GetByIdAsync(Guid id)
        {
            return (await _db.Doctors.AsNoTracking().FirstOrDefaultAsync(d => d.Id == id))?.ToDomain();
        }

        public async Task<IEnumerable<Domain.Doctor>> GetByAccountIdAsync(Guid accountId)
        {
            return (await _db.Doctors.AsNoTracking().Where(d => d.AccountId == accountId).ToListAsync())
                .Select(d => d.ToDomain());
        }

        public async Task<IEnumerable<Domain.Doctor>> GetByWorkplaceIdAsync(Guid id)
        {
            // Filters the doctor-workplace link rows by workplace id and projects each row to its
            // Doctor, giving one doctor per matching link.
            return (await _db.DoctorsWorkplaces.AsNoTracking().Where(wp => wp.WorkplaceId == id).Select(wp => wp.Doctor)
                .ToListAsync()).Select(d => d.ToDomain());
        }
    }
}
