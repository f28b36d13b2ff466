/*
 * Stores, looks up and removes invitations that link a doctor to a workplace, and translates
 * between the entity type and the domain type of the same name. The non-generic subclass fixes the
 * context type to SmartLineDbContext. Accepting an invitation found by its authorization code adds
 * a DoctorWorkplace link for that doctor and workplace and removes the invitation. Both changes go
 * through one SaveChangesAsync call, so they are saved together.
 */
using QuariLio.Db.Entity;
using QuariLio.UseCase.Workplace.Port.Out;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DoctorWorkplaceInvitation = QuariLio.Domain.DoctorWorkplaceInvitation;

namespace QuariLio.Db.Repository
{
    public class DoctorWorkplaceInvitationRepository : DoctorWorkplaceInvitationRepository<SmartLineDbContext>
    {
        public DoctorWorkplaceInvitationRepository(SmartLineDbContext db) : base(db)
        {
        }
    }

    public class DoctorWorkplaceInvitationRepository<T> :
        IDoctorWorkplaceInvitationSavePort,
        IDoctorWorkplaceInvitationLoadPort
        where T : SmartLineDbContext
    {
        private readonly T _db;

        public DoctorWorkplaceInvitationRepository(T db)
        {
            _db = db;
        }

        public async Task<DoctorWorkplaceInvitation> CreateAsync(DoctorWorkplaceInvitation invitation)
        {
            // The qualified name is the persisted entity, because the unqualified name is aliased
            // to the domain type. The domain object returned is rebuilt from the entity after
            // saving.
            var model = Entity.DoctorWorkplaceInvitation.FromDomain(invitation);
            await _db.DoctorWorkplaceInvitations.AddAsync(model);
            await _db.SaveChangesAsync();
            return model.ToDomain();
        }

        public async Task DeleteAsync(Guid id)
        {
            // SingleOrDefaultAsync throws if more than one row has this id; a missing id returns
            // without saving.
            var model = await _db.DoctorWorkplaceInvitations
                .SingleOrDefaultAsync(i => i.Id == id);

            if (model is null) return;

            _db.DoctorWorkplaceInvitations.Remove(model);
            await _db.SaveChangesAsync();
        }

        public async Task<IEnumerable<DoctorWorkplaceInvitation>> GetForWorkplaceAsync(Guid workplaceId)
        {
            var invitations = await _db.DoctorWorkplaceInvitations
                .AsNoTracking()
                .Include(i => i.Doctor)
                .Where(i => i.WorkplaceId == workplaceId)
                .ToListAsync();

            // A workplace with no invitations gets an empty list, not null.
            return invitations.ConvertAll(i => i.ToDomain());
        }

        public async Task AcceptInvitationAsync(Guid code)
        {
            var invitation = await _db.DoctorWorkplaceInvitations
                .FirstOrDefaultAsync(i => i.AuhtorizationCode == code);

            await _db.DoctorsWorkplaces.AddAsync(new DoctorWorkplace
            {
                WorkplaceId = invitation.WorkplaceId,
                DoctorId = invitation.DoctorId
            });

            // The removal and the link added above are saved by the single call below.
            _db.DoctorWorkplaceInvitations.Remove(invitation);

            await _db.SaveChangesAsync();
        }

        public async Task<DoctorWorkplaceInvitation> GetByCode(Guid code)
        {
            var model = await _db.DoctorWorkplaceInvitations
                .FirstOrDefaultAsync(i => i.AuhtorizationCode == code);

            return model?.ToDomain();
        }

        public async Task<DoctorWorkplaceInvitation> GetById(Guid id)
        {
            var model = await _db.DoctorWorkplaceInvitations
                .FirstOrDefaultAsync(i => i.Id == id);

            return model?.ToDomain();
        }
    }
}
