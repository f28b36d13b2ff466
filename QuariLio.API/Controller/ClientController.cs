/*
 * Exposes HTTP endpoints for client records and hands each request to one of three injected use
 * cases: registration, listing, or profile updates. The controller does no data work itself beyond
 * reshaping the registration confirm link and mapping results to status codes. Both POST actions
 * answer 201 Created with a location that points back at GetClientById, so those three actions
 * must stay in step.
 */
using QuariLio.UseCase.Client;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static QuariLio.UseCase.Client.IClientListingUseCase;
using static QuariLio.UseCase.Client.IClientProfileUpdateUseCase;
using static QuariLio.UseCase.Client.IClientRegisterUseCase;

namespace QuariLio.API.Controller
{
    public class ClientController : QuariLioController
    {
        private readonly ILogger<ClientController> _logger;
        /// <summary>
        /// Read only by RegisterClient, for the FRONTEND_URL setting.
        /// </summary>
        private readonly IConfiguration _config;
        private readonly IClientRegisterUseCase _clientRegisterUseCase;
        private readonly IClientListingUseCase _clientListingUseCase;
        private readonly IClientProfileUpdateUseCase _clientProfileUpdateUseCase;

        public ClientController(
            ILogger<ClientController> logger,
            IConfiguration config,
            IClientRegisterUseCase clientRegisterUseCase,
            IClientListingUseCase clientListingUseCase,
            IClientProfileUpdateUseCase clientProfileUpdateUseCase)
        {
            _logger = logger;
            _config = config;
            _clientRegisterUseCase = clientRegisterUseCase;
            _clientListingUseCase = clientListingUseCase;
            _clientProfileUpdateUseCase = clientProfileUpdateUseCase;
        }


        /// <summary>
        /// A null result from the listing use case becomes 404. Otherwise the client is returned
        /// with 200. This action is also the target named in both CreatedAtAction calls.
        /// </summary>
        [HttpGet("{id}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status404NotFound)]
        public async Task<ActionResult<ClientDetailModel>> GetClientById(
            [FromRoute]Guid id)
        {
            var client = await _clientListingUseCase.GetByIdAsync(id);

            if (client == null)
                return NotFound();

            return Ok(client);
        }


        /// <summary>
        /// Worked example: with FRONTEND_URL set to F, a ConfirmUrl of "/confirm" or "confirm" both
        /// become "F/confirm". A null ConfirmUrl makes the null-conditional yield null, so the
        /// result is just "F/".
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<RegisterClientResult>> RegisterClient(
            [FromBody] RegisterClientCommand registerClient)
        {
            // The body's ConfirmUrl is treated as a path under the configured FRONTEND_URL, joined by
            // exactly one slash so the link stays on the front end's host.
            registerClient.ConfirmUrl = _config.GetValue<string>("FRONTEND_URL") + "/" + registerClient.ConfirmUrl?.TrimStart('/');
            _logger.LogDebug(registerClient.ReturnUrl);
            _logger.LogDebug(registerClient.ConfirmUrl);

            var result = await _clientRegisterUseCase.RegisterClientAsync(registerClient);

            // The action name string must match GetClientById exactly, and result.Id fills its
            // {id} route value to build the Location header.
            return CreatedAtAction("GetClientById", new { id = result.Id }, result);
        }        
        
        [HttpGet("Identity")]
        public async Task<ActionResult<IEnumerable<ClientDetailModel>>> GetClientIdentities()
        {
            var result = await _clientListingUseCase.GetForCurrentUserAsync();

            // The use case result is wrapped in 200 as is, with no not-found branch.
            return Ok(result);
        }


        [HttpPost("Identity")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<AddClientIdentityResult>> AddClientIdentity(
            [FromBody] AddClientIdentityCommand command)
        {
            var result = await _clientRegisterUseCase.AddClientIdentityAsync(command);

            return CreatedAtAction("GetClientById", new { id = result.Id }, result);
        }


        [HttpPut]
        public async Task<ActionResult> UpdateProfile(
            [FromBody]UpdateProfileCommand command)
        {
            // Nothing here catches errors, so any exception from the use case propagates out of
            // the action. On success the response is 200 with no body.
            await _clientProfileUpdateUseCase.UpdateProfileAsync(command);

            return Ok();
        }
    }
}
