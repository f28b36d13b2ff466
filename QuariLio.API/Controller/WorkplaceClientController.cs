using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.UseCase.WorkplaceClient;
using Microsoft.AspNetCore.Mvc;
using static QuariLio.UseCase.WorkplaceClient.IWorkplaceClientCreateUseCase;

namespace QuariLio.API.Controller
{
    /// <summary>
    /// Clients (patients) kept by a workplace; reading and writing go through separate use cases.
    /// </summary>
    public class WorkplaceClientController : QuariLioController
    {
        private readonly IWorkplaceClientListingUseCase _workplaceClientListingUseCase;
        private readonly IWorkplaceClientCreateUseCase _workplaceClientCreateUseCase;

        public WorkplaceClientController(
            IWorkplaceClientCreateUseCase workplaceClientCreateUseCase,
            IWorkplaceClientListingUseCase workplaceClientListingUseCase)
        {
            _workplaceClientCreateUseCase = workplaceClientCreateUseCase;
            _workplaceClientListingUseCase = workplaceClientListingUseCase;
        }
        /// <summary>
        /// Use to retrieve detailed information about specified workplace client.
        /// </summary>
        /// <param name="id">Workplace client guid.</param>
        [HttpGet("{id}")]
        public async Task<ActionResult<IWorkplaceClientListingUseCase.WorkplaceClientDetailModel>> GetWorkplaceClientById(
            [FromRoute] Guid id)
        {
            var result = await _workplaceClientListingUseCase.GetByIdAsync(id);

            // A missing client yields 404; the listing endpoint instead returns an empty
            // collection with 200 for a workplace with no clients.
            if (result is null)
            {
                return NotFound();
            }

            return Ok(result);
        }

        /// <summary>
        /// Used to retrieve workplace clients for a specified workplace identified by guid.
        /// </summary>
        /// <param name="workplaceId">Workplace guid id</param>
        [HttpGet]
        public async Task<ActionResult<IEnumerable<IWorkplaceClientListingUseCase.WorkplaceClientListingModel>>> GetWorkplaceClientsByWorkplaceId([FromQuery] Guid workplaceId)
        {
            var result = await _workplaceClientListingUseCase.GetForWorkplaceAsync(workplaceId);

            return Ok(result);
        }

        /// <summary>
        /// Used to create new workplace client.
        /// </summary>
        /// <param name="createOrUpdateCommand">Creation details.</param>
        /// <returns>Result of use.</returns>
        [HttpPut]
        [ProducesResponseType(200)]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<CreateOrUpdateWorkplaceClientResult>> CreateWorkplaceClient(
            [FromBody] CreateOrUpdateWorkplaceClientCommand createOrUpdateCommand)
        {
            // One PUT both creates and updates; the use case decides which and reports it through
            // result.Created.
            var result = await _workplaceClientCreateUseCase.CreateOrUpdateAsync(createOrUpdateCommand);

            // Created selects the status code: 201 with a Location header for a new client, 200
            // for an update of an existing one.
            if (result.Created)
            {
                // The anonymous member name id must match the route parameter of
                // GetWorkplaceClientById, or the Location URL cannot be generated.
                return CreatedAtAction(nameof(GetWorkplaceClientById), new { id = result.Id }, result);
            }
            else
            {
                return Ok(result);
            }
        }
    }
}
