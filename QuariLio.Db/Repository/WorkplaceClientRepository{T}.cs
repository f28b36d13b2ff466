/*
 * Stores and reads the records that tie clients to a workplace, using an Entity Framework Core
 * context of any type derived from SmartLineDbContext. Reads go through a no-tracking query that
 * loads the related Client and maps each entity to a domain object. Single writes either add a new
 * entity or copy fields onto a tracked one. Bulk writes build entities from domain objects. Every
 * write method ends with one SaveChangesAsync call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.Db.Entity;
using QuariLio.UseCase.ClientImport.Port;
using QuariLio.UseCase.WorkplaceClient.Port;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{

    /// <summary>
    /// Диспансеризация в конкретном кабинете
    /// </summary>
    public class WorkplaceClientRepository<T> : IWorkplaceClientLoadPort,
            IWorkplaceClientSavePort, IWorkplaceClientBulkSavePort where T : SmartLineDbContext
    {
        private readonly T _db;

        public WorkplaceClientRepository(T db)
        {
            _db = db;
        }

        /// <summary>
        /// Entities from this query are not tracked, so changing them and saving later writes
        /// nothing.
        /// </summary>
        private IQueryable<WorkplaceClient> ReadOnly => _db.WorkplaceClients.AsNoTracking();
        
        public async Task<Domain.WorkplaceClient> GetByIdAsync(Guid id)
            => (await ReadOnly.Include(c => c.Client).FirstOrDefaultAsync(c => c.Id == id))?.ToDomain();

        /// <summary>
        /// Matches the stored birth-number string against birthNumber.ToString() within one
        /// workplace, and returns the first match or null.
        /// </summary>
        public async Task<Domain.WorkplaceClient> GetByBirthNumber(Guid workplaceId, BirthNumber birthNumber)
            => (await ReadOnly.Include(c => c.Client)
                .FirstOrDefaultAsync(c => c.WorkplaceId == workplaceId 
                                          && c.Client.BirthNumber == birthNumber.ToString())
            )?.ToDomain();

        public async Task<IEnumerable<Domain.WorkplaceClient>> GetForWorkplaceAsync(Guid workplaceId)
            => (await ReadOnly
                .Include(c => c.Client)
                .Where(c => c.WorkplaceId == workplaceId)
                .ToListAsync())
                .Select(c => c.ToDomain());

        public async Task<Domain.WorkplaceClient> CreateAsync(Domain.WorkplaceClient client)
        {
            // The new Id is set on the caller's own object, so the returned instance is the one
            // passed in.
            client.Id = Guid.NewGuid();
            _db.WorkplaceClients.Add(WorkplaceClient.FromDomain(client));
            await _db.SaveChangesAsync();
            return client;
        }

        public async Task<(Domain.WorkplaceClient, bool)> UpsertAsync(Domain.WorkplaceClient client)
        {
            // This query is tracked, so the changes to dbClient below are picked up by
            // SaveChangesAsync.
            var dbClient = await _db.WorkplaceClients.FirstOrDefaultAsync(c => c.ClientId == client.ClientId && c.WorkplaceId == client.WorkplaceId);
            // The flag in the returned tuple is true when a new row was created and false when an
            // existing one was updated.
            if (dbClient == null)
            {
                return (await CreateAsync(client), true);
            }
            else
            {
                // Only these four fields are copied onto an existing row; ClientId and WorkplaceId
                // already match.
                dbClient.FirstName = client.FirstName;
                dbClient.LastName = client.LastName;
                dbClient.IsRegistered = client.IsRegistered;
                dbClient.Note = client.Note;
                await _db.SaveChangesAsync();
                return (dbClient.ToDomain(), false);
            }
        }
        
        public async Task CreateBulkAsync(IEnumerable<Domain.WorkplaceClient> clients)
        {
            // ToList holds fixed entity instances so the Ids set below stay on the objects that
            // get added. The Ids are set on the entities, not on the domain objects, so callers do
            // not see them.
            var dbClients = clients.Select(WorkplaceClient.FromDomain).ToList();
            foreach (var w in dbClients)
            {
                w.Id = Guid.NewGuid();
            }
            await _db.WorkplaceClients.AddRangeAsync(dbClients);
            await _db.SaveChangesAsync();
        }

        public async Task UpdateBulkAsync(IEnumerable<Domain.WorkplaceClient> clients)
        {
            // Attaching as Modified marks every column for update, so each entity must carry the
            // full row and an existing Id.
            var dbClients = clients.Select(WorkplaceClient.FromDomain);
            foreach (var w in dbClients)
            {
                _db.WorkplaceClients.Attach(w);
                _db.Entry(w).State = EntityState.Modified;
            }
            await _db.SaveChangesAsync();
        }
        
        public async Task DeleteBulkAsync(IEnumerable<Guid> workplaceClientIds)
        {
            // Matching rows are loaded when RemoveRange enumerates this query. Ids with no row are
            // ignored, and an empty list deletes nothing.
            var workplaceClients = _db.WorkplaceClients
                .Where(c => workplaceClientIds.Contains(c.Id));
            _db.WorkplaceClients.RemoveRange(workplaceClients);
            await _db.SaveChangesAsync();
        }
    }
}
