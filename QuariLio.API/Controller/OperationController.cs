/*
 * Exposes HTTP endpoints for reading and changing operations, with each action awaiting one
 * use-case call and wrapping its outcome in an HTTP result. Read actions go to one of four
 * listing-style services, and the plain listing picks between two of them by asking the
 * application context whether the current user is a kiosk or a doctor. All changes go through the
 * manage use case. Create and take-over answer 201 with a location that points back at the
 * doctor/workplace listing action.
 */
using QuariLio.Context;
using QuariLio.UseCase.Operation;
using QuariLio.UseCase.Operation.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.API.Controller
{
    public class OperationController : QuariLioController
    {
        /// <summary>
        /// Source of the current user whose role decides the listing and missing-operations
        /// actions.
        /// </summary>
        private readonly IApplicationContext _applicationContext;
        private readonly IOperationListingUseCase _operationListingUseCase;
        private readonly IOperationManagementListingUseCase _operationManagementListingUseCase;
        private readonly IOperationManageUseCase _operationManageUseCase;
        private readonly IKioskOperationListingUseCase _kioskOperationListingUseCase;
        private readonly IWebOperationUseCase _webOperationUseCase;

        public OperationController(
            IOperationListingUseCase operationListingUseCase,
            IApplicationContext applicationContext,
            IOperationManagementListingUseCase operationManagementListingUseCase,
            IOperationManageUseCase operationManageUseCase,
            IKioskOperationListingUseCase kioskOperationListingUseCase,
            IWebOperationUseCase webOperationUseCase)
        {
            _applicationContext = applicationContext;
            _operationListingUseCase = operationListingUseCase;
            _operationManagementListingUseCase = operationManagementListingUseCase;
            _operationManageUseCase = operationManageUseCase;
            _kioskOperationListingUseCase = kioskOperationListingUseCase;
            _webOperationUseCase = webOperationUseCase;
        }

        [HttpGet("Unassigned")]
        public async Task<ActionResult<IEnumerable<OperationModel>>> GetUnassignedOperations()
            => Ok(await _operationManagementListingUseCase.GetUnassignedAsync());

        /// <summary>
        /// AllowAnonymous lets this and the next action be called without an authenticated user.
        /// The use case takes workplaceId before doctorId, the reverse of the management listing
        /// calls below, so keep the argument order when editing.
        /// </summary>
        [HttpGet("Web")]
        [AllowAnonymous]
        public async Task<ActionResult<IEnumerable<OperationModel>>> GetWebOperations(
            [FromQuery, Required] Guid doctorId,
            [FromQuery, Required] Guid workplaceId)
            => Ok(await _webOperationUseCase.GetForDoctorOnWorkplaceAsync(workplaceId, doctorId));

        [HttpGet("{id}")]
        [AllowAnonymous]
        public async Task<ActionResult<OperationModel>> GetOperationById([FromRoute] Guid id)
            => Ok(await _operationListingUseCase.GetOne(id));

        /// <summary>
        /// doctorId is not Required, so an omitted value binds to Guid.Empty and still reaches the
        /// doctor branch.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<IEnumerable<OperationModel>>> GetOperationsForDoctorOnWorkplace(
            [FromQuery] Guid doctorId,
            [FromQuery, Required] Guid workplaceId)
        {
            var currentUser = _applicationContext.CurrentUser;

            // The kiosk check runs first, so a user who is both kiosk and doctor gets the kiosk
            // listing. That listing uses only workplaceId and ignores doctorId.
            if (currentUser.IsKiosk())
            {
                return Ok(await _kioskOperationListingUseCase.GetForWorkplaceAsync(workplaceId));
            }

            if (currentUser.IsDoctor())
            {
                return Ok(await _operationManagementListingUseCase.GetForDoctorOnWorkplaceAsync(doctorId, workplaceId));
            }

            // Reached only when the user is neither kiosk nor doctor, and yields a 401 result.
            return Unauthorized();
        }

        [HttpGet("Missing")]
        public async Task<ActionResult<IEnumerable<OperationModel>>> GetMissingOperationsForDoctorOnWorkplace(
            [FromQuery] Guid doctorId,
            [FromQuery, Required] Guid workplaceId)
        {
            var currentUser = _applicationContext.CurrentUser;

            // Unlike the listing above, this action has no kiosk branch and signals a non-doctor
            // by throwing instead of returning a result. What status the client sees then depends
            // on how the pipeline handles the exception.
            if (!currentUser.IsDoctor())
            {
                throw new UnauthorizedAccessException();
            }

            return Ok(await _operationManagementListingUseCase.GetMissingForDoctorOnWorkplaceAsync(doctorId, workplaceId));
        }

        [HttpPost]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<IOperationManageUseCase.CreateOperationResult>> CreateOperation(
            IOperationManageUseCase.CreateOperationCommand command)
        {
            var result = await _operationManageUseCase.CreateAsync(command);

            // The Location header targets the listing action. WorkplaceId and DoctorId are not
            // route parameters there, so they are appended as query values, and binding matches
            // them case-insensitively to workplaceId and doctorId.
            return CreatedAtAction(
                nameof(GetOperationsForDoctorOnWorkplace),
                new { command.WorkplaceId, command.DoctorId },
                result);
        }

        [HttpPut("{id}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> UpdateOperation(
            [FromRoute] Guid id,
            [FromBody] IOperationManageUseCase.UpdateOperationCommand command)
        {
            await _operationManageUseCase.UpdateAsync(id, command);
            return Ok();
        }

        [HttpPatch("Move")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> MoveOperation([FromBody] IOperationManageUseCase.MoveOperationCommand command)
        {
            await _operationManageUseCase.MoveAsync(command);
            return Ok();
        }

        [HttpDelete("{id}")]
        [ProducesResponseType(StatusCodes.Status200OK)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<IActionResult> DeleteOperation([FromRoute] Guid id)
        {
            await _operationManageUseCase.DeleteAsync(id);
            return Ok();
        }

        [HttpPost("TakeOver")]
        [ProducesResponseType(StatusCodes.Status201Created)]
        [ProducesResponseType(StatusCodes.Status400BadRequest)]
        public async Task<ActionResult<IOperationManageUseCase.CreateOperationResult>> TakeOverOperation(
            [FromQuery, Required] Guid operationId,
            [FromQuery, Required] Guid doctorId,
            [FromQuery, Required] Guid workplaceId)
        {
            // The use case expects operationId, workplaceId, doctorId in that order, which differs
            // from the order of the query parameters.
            var result = await _operationManageUseCase.TakeOverAsync(operationId, workplaceId, doctorId);

            // Names are spelled out here because the values come from parameters rather than from
            // a command's properties.
            return CreatedAtAction(
                nameof(GetOperationsForDoctorOnWorkplace),
                new { WorkplaceId = workplaceId, DoctorId = doctorId },
                result);
        }
    }
}
