/*
 * Bulk-loads clients into a workplace: PUT Import takes the workplace id from the query and a
 * client array from the body, passes both to IClientImportUseCase and returns its ImportResults
 * with 200.
 */
using QuariLio.UseCase.ClientImport;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using static QuariLio.UseCase.ClientImport.IClientImportUseCase;

namespace QuariLio.API.Controller
{
    public class ImportController : QuariLioController
    {
        private readonly IClientImportUseCase _importUseCase;
        public ImportController(IClientImportUseCase importUseCase)
        {
            _importUseCase = importUseCase;
        }

        [HttpPut]
        public async Task<ActionResult<ImportResults>> ImportClients([FromQuery] Guid workplaceId, [FromBody] ImportClient[] clients)
        {
            var response = await _importUseCase.ImportClients(workplaceId, clients);
            return Ok(response);
        }
    }
}
