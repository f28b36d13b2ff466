using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.Common.Exceptions;
using QuariLio.Domain;
using QuariLio.UseCase.Client.Port.Out;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Repository
{
    public class ClientRepository<T> :
        IClientSavePort,
        IClientLoadPort
        where T : SmartLineDbContext
    {
        private readonly T _db;

        public ClientRepository(T db)
        {
            _db = db;
        }

        /// <summary>
        /// This is the untracked base of every read method, so loaded entities are not kept in the
        /// change tracker and edits to them are never saved.
        /// </summary>
        private IQueryable<Entity.Client> ReadOnlyClients => _db.Clients.AsNoTracking();

        public async Task<Client> CreateAsync(Client client)
        {
            var model = Entity.Client.FromDomain(client);
            await _db.Clients.AddAsync(model);
            await _db.SaveChangesAsync();
            return model.ToDomain();
        }

        public async Task<IEnumerable<Client>> GetAllAsync()
        {
            return await ReadOnlyClients.Select(c => c.ToDomain()).ToListAsync();
        }

        public async Task<Client> GetByIdAsync(Guid id)
        {
            return (await ReadOnlyClients.FirstOrDefaultAsync(d => d.Id == id))?.ToDomain();
        }

        public async Task<Client> GetByBirthNumberAsync(BirthNumber birthNumber)
        {
            // SingleOrDefaultAsync returns null when no row matches the string form of the birth
            // number and throws when more than one row does.
            return (await ReadOnlyClients.SingleOrDefaultAsync(c => c.BirthNumber == birthNumber.ToString()))
                ?.ToDomain();
        }

        public async Task<IEnumerable<Client>> CreateBulkAsync(IEnumerable<Client> clients)
        {
            var models = clients.Select(c =>
            {
                var m = Entity.Client.FromDomain(c);
                // Each entity gets a fresh Guid here before it is added, so any ids on the
                // incoming clients are replaced.
                m.Id = Guid.NewGuid();
                return m;
            }).ToList();
            await _db.Clients.AddRangeAsync(models);
            await _db.SaveChangesAsync();
            return models.Select(m => m.ToDomain());
        }

        public async Task<IEnumerable<Client>> GetByAccountIdAsync(Guid accountId)
        {
            return (await ReadOnlyClients.Where(c => c.AccountId == accountId).ToListAsync())
                .Select(c => c.ToDomain());
        }

        public async Task<Client> AssignAccountAsync(Client client)
        {
            // The client is loaded with tracking so that the assignments below are written by
            // SaveChangesAsync; both lookups must succeed before anything is changed, so a missing
            // account leaves the client untouched.
            var cli = await _db.Clients.FirstOrDefaultAsync(c => c.Id == client.Id);
            if (cli == null)
            {
                throw new InvalidOperationException(
                    $"ClientRepository.AssignAccountIdAsync: Klient s ID {client.Id} nebyl nalezen.");
            }

            var acc = await _db.Accounts.FirstOrDefaultAsync(a => a.Id == client.AccountId);
            if (acc == null)
            {
                throw new InvalidOperationException(
                    $"ClientRepository.AssignAccountIdAsync: Účet s ID {client.AccountId} nebyl nalezen.");
            }

            cli.AccountId = client.AccountId;
            cli.FirstName = client.FirstName;
            cli.LastName = client.LastName;
            await _db.SaveChangesAsync();
            return cli.ToDomain();
        }

        public async Task<Client> UpdateAsync(Client client)
        {
            var orig = await _db.Clients.FirstOrDefaultAsync(c => c.Id == client.Id);
            if (orig == null)
            {
                throw new EntityNotFoundException();
            }

            // Only the names are copied, so the account link and every other stored field keep
            // their current values.
            orig.FirstName = client.FirstName;
            orig.LastName = client.LastName;
            await _db.SaveChangesAsync();
            return orig.ToDomain();
        }
    }
}
