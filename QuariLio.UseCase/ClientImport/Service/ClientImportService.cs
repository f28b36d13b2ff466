/*
 * Brings a workplace's client records in line with an imported list keyed by birth number. After
 * the permission check, valid rows are gathered into a dictionary. The workplace's current records
 * are then split into those to update and those to delete. Birth numbers new to the workplace are
 * linked to a stored client, and clients not stored yet are created. The three bulk writes then
 * run, and their counts are returned with the row errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.UseCase.Client.Port.Out;
using QuariLio.UseCase.ClientImport.Port;
using QuariLio.UseCase.Workplace;
using QuariLio.UseCase.WorkplaceClient.Port;
using static QuariLio.UseCase.ClientImport.IClientImportUseCase;

namespace QuariLio.UseCase.ClientImport.Service
{
    public class ClientImportService : IClientImportUseCase
    {
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IClientLoadPort _clientLoadPort;
        private readonly IClientSavePort _clientSavePort;
        private readonly IWorkplaceClientLoadPort _workplaceClientLoadPort;
        private readonly IWorkplaceClientBulkSavePort _bulkSavePort;

        public ClientImportService(IWorkplacePermissionsService permissions, IClientLoadPort clientLoadPort,
            IClientSavePort clientSavePort, IWorkplaceClientLoadPort workplaceClientLoadPort,
            IWorkplaceClientBulkSavePort bulkSavePort)
        {
            _permissions = permissions;
            _clientLoadPort = clientLoadPort;
            _clientSavePort = clientSavePort;
            _workplaceClientLoadPort = workplaceClientLoadPort;
            _bulkSavePort = bulkSavePort;
        }

        public async Task<ImportResults> ImportClients(Guid workplaceId, ImportClient[] clients)
        {
            // The permission check runs before any load or write.
            await _permissions.CheckAccessAsync(workplaceId);

            var results = new ImportResults();
            var rows = new Dictionary<BirthNumber, ImportClient>();
            for (var i = 0; i < clients.Length; i++)
            {
                var birthNumber = BirthNumber.TryParse(clients[i].BirthNumber);
                // An unparsable birth number, or one already used by an earlier row, is reported
                // with the row's zero-based index, and the first row wins. For example, if rows 0
                // and 2 share a number, row 0 is kept and row 2 is reported.
                var error = birthNumber == null ? "Rodné číslo není platné."
                    : rows.ContainsKey(birthNumber) ? "Rodné číslo je v importu vícekrát."
                    : null;

                if (error == null)
                    rows.Add(birthNumber, clients[i]);
                else
                    results.Errors.Add(new ImportError { Row = i, BirthNumber = clients[i].BirthNumber, Message = error });
            }

            // ToDictionary throws if two of the workplace's records share a birth number.
            var existing = (await _workplaceClientLoadPort.GetForWorkplaceAsync(workplaceId))
                .ToDictionary(c => c.BirthNumber);

            // Records whose birth number is in the import are updated in place with that row's
            // values. A record whose import row had an unparsable number matches nothing and is
            // therefore deleted.
            var toUpdate = existing.Values.Where(c => rows.ContainsKey(c.BirthNumber)).ToList();
            foreach (var client in toUpdate)
                Apply(client, rows[client.BirthNumber]);

            var toDelete = existing.Values.Where(c => !rows.ContainsKey(c.BirthNumber)).Select(c => c.Id).ToList();

            var newBirthNumbers = rows.Keys.Where(b => !existing.ContainsKey(b)).ToList();
            // All stored clients are loaded to find the ones already known by birth number.
            // Clients without a birth number are skipped because they cannot be keys.
            var known = (await _clientLoadPort.GetAllAsync())
                .Where(c => c.BirthNumber != null)
                .ToDictionary(c => c.BirthNumber);
            // Only birth numbers unknown to every client get a new stored client, named from its
            // row.
            var created = await _clientSavePort.CreateBulkAsync(newBirthNumbers
                .Where(b => !known.ContainsKey(b))
                .Select(b => new Domain.Client { BirthNumber = b, FirstName = rows[b].FirstName, LastName = rows[b].LastName })
                .ToList());
            // Created clients are added to the lookup so that every new birth number resolves to a
            // client id in the next step.
            foreach (var client in created)
                known[client.BirthNumber] = client;

            // Each new workplace record links to its client and takes the row's names and
            // registration flag.
            var toCreate = newBirthNumbers
                .Select(b => Apply(new Domain.WorkplaceClient { WorkplaceId = workplaceId, ClientId = known[b].Id }, rows[b]))
                .ToList();

            // The writes run as create, update, then delete, each awaited before the next.
            await _bulkSavePort.CreateBulkAsync(toCreate);
            await _bulkSavePort.UpdateBulkAsync(toUpdate);
            await _bulkSavePort.DeleteBulkAsync(toDelete);

            // Created counts new workplace records, not newly stored clients.
            results.Created = toCreate.Count;
            results.Updated = toUpdate.Count;
            results.Deleted = toDelete.Count;
            return results;
        }

        /// <summary>
        /// Copies the row's names and IsRegistered onto the record and returns it, so it can be
        /// used inside Select.
        /// </summary>
        private static Domain.WorkplaceClient Apply(Domain.WorkplaceClient client, ImportClient row)
        {
            client.FirstName = row.FirstName;
            client.LastName = row.LastName;
            client.IsRegistered = row.IsRegistered;
            return client;
        }
    }
}
