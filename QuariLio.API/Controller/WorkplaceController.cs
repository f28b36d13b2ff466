/*
 * HTTP endpoints that forward workplace lookups, listing and creation, plus a ping and pong pair,
 * to injected use cases. Each action makes one awaited use-case call and turns the result into a
 * status code. Creation answers with 201 and a Location header that points at the lookup-by-id
 * action. The ping and pong actions pass no input of their own, so whatever they act on comes from
 * the use case.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using QuariLio.Context;
using QuariLio.UseCase.PingPong;
using QuariLio.UseCase.Workplace;

namespace QuariLio.API.Controller
{
    /// <summary>
    /// Routing, authorization and the ApiController conventions come from QuariLioController; this
    /// class only adds the workplace and ping/pong actions.
    /// </summary>
    public class WorkplaceController : QuariLioController
    {
        private readonly ILogger<WorkplaceController> _logger;
        private readonly IWorkplaceListingUseCase _workplaceListingUseCase;
        private readonly IWorkplaceCreateUseCase _workplaceCreateUseCase;
        private readonly IPingPongUseCase _pingPongUseCase;


        public WorkplaceController(ILogger<WorkplaceController> logger,
            IWorkplaceCreateUseCase workplaceCreateUseCase,
            IWorkplaceListingUseCase workplaceListingUseCase,
            IPingPongUseCase pingPongUseCase
        )
        {
            _logger = logger;
            _workplaceCreateUseCase = workplaceCreateUseCase;
            _workplaceListingUseCase = workplaceListingUseCase;
            _pingPongUseCase = pingPongUseCase;
        }

        /// <summary>
        /// A route segment that is not a valid Guid fails model binding before the action body
        /// runs.
        /// </summary>
        [HttpGet("{id}")]
        public async Task<ActionResult<IWorkplaceListingUseCase.WorkplaceDetailModel>> GetWorkplaceById([FromRoute] Guid id)
        {
            var workplaceDetail = await _workplaceListingUseCase.GetByIdAsync(id);
            // The empty property pattern matches any non-null result. A null result from the use
            // case becomes 404.
            return workplaceDetail is { } ? Ok(workplaceDetail) : NotFound();
        }

        [HttpGet]
        public async Task<ActionResult<IEnumerable<IWorkplaceListingUseCase.WorkplaceListingModel>>> GetWorkplacesForDoctor(
            [FromQuery] Guid doctorId)
        {
            _logger.LogInformation($"Listing workplaces for doctor {doctorId}.");

            // Whatever the use case returns is sent with 200, so an empty sequence still gives 200
            // rather than 404.
            var workplaces = await _workplaceListingUseCase.GetForDoctorAsync(doctorId);
            return Ok(workplaces);
        }


        [HttpPost]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<IWorkplaceCreateUseCase.CreateWorkplaceResult>>
            CreateWorkplace([FromBody] IWorkplaceCreateUseCase.CreateWorkplaceCommand createWorkplace)
        {
            _logger.LogInformation($"Creating workplace for doctor {createWorkplace.DoctorId}.");

            var createWorkplaceResult = await _workplaceCreateUseCase.CreateWorkplaceAsync(createWorkplace);
            // Produces 201 with a Location header built from GetWorkplaceById's route and the new
            // Id. The result object itself is the response body.
            return CreatedAtAction(nameof(GetWorkplaceById), new {id = createWorkplaceResult.Id},
                createWorkplaceResult);
        }

        [HttpPatch("Ping")]
        [ProducesResponseType(200)]
        [ProducesResponseType(401)]
        [ProducesResponseType(403)]
        public async Task<IActionResult> PingWorkplace()
        {
            // Nothing is returned from the ping, so success is a bare 200 with no body.
            await _pingPongUseCase.PingAsync();
            return Ok();
        }

        [HttpGet("Pong")]
        [ProducesResponseType(200)]
        [ProducesResponseType(401)]
        [ProducesResponseType(403)]
        public async Task<ActionResult<IPingPongUseCase.PongResult>> PongWorkplace()
        {
            var pingPongResult = await _pingPongUseCase.PongAsync();
            return Ok(pingPongResult);
        }
    }
}
