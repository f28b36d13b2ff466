/*
 * Serves a doctor's membership of a workplace over HTTP. Each action hands its bound route, query
 * or body values to IDoctorWorkplaceUseCase and maps completion to a status code. Invitations
 * follow one path: they are created from a command, then either accepted by workplace id plus code
 * or cancelled by invitation id. An attached doctor is removed by the plain DELETE on the base
 * route. No state is held beyond the injected use case.
 */
using QuariLio.UseCase.Workplace;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static QuariLio.UseCase.Workplace.IDoctorWorkplaceUseCase;

namespace QuariLio.API.Controller
{
    /// <summary>
    /// Routes resolve under "DoctorWorkplace" and inherit authorization and the error response type
    /// from QuariLioController.
    /// </summary>
    public class DoctorWorkplaceController : QuariLioController
    {
        private readonly IDoctorWorkplaceUseCase _doctorWorkplaceUseCase;
        public DoctorWorkplaceController(IDoctorWorkplaceUseCase doctorWorkplaceUseCase)
        {
            _doctorWorkplaceUseCase = doctorWorkplaceUseCase;
        }

        [HttpDelete]
        public async Task<ActionResult> RemoveDoctorFromWorkplace([FromQuery] Guid workplaceId, [FromQuery] Guid doctorId)
        {
            await _doctorWorkplaceUseCase.RemoveDoctorFromWorkplace(workplaceId, doctorId);
            return Ok();
        }

        [HttpGet("Invitation")]
        public async Task<ActionResult<IEnumerable<DoctorWorkplaceInvitationModel>>> ListDoctorsByWorkplace([FromQuery] Guid workplaceId)
        {
            // The result is the use case's invitation sequence for the workplace, not a list of
            // doctors, and an empty sequence still yields 200.
            var doctors = await _doctorWorkplaceUseCase.ListInvitationsAsync(workplaceId);
            return Ok(doctors);
        }

        [HttpPost("Invitation")]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<Guid>> InviteExistingDoctor([FromBody] CreateDoctorWorkplaceInvitationCommand command)
        {
            var id = await _doctorWorkplaceUseCase.CreateInvitationAsync(command);
            // Answers 201 with an empty Location header and the new invitation id as the body.
            return new CreatedResult(string.Empty, id);
        }

        [HttpPatch("Invitation/Accept")]
        public async Task<ActionResult> AcceptDoctorWorkplaceInvitation([FromQuery] Guid workplaceId, [FromQuery] Guid code)
        {
            await _doctorWorkplaceUseCase.AcceptInvitationAsync(workplaceId, code);
            return Ok();
        }

        [HttpDelete("Invitation/{id}")]
        public async Task<ActionResult> CancelDoctorWorkplaceInvitation([FromRoute] Guid id)
        {
            await _doctorWorkplaceUseCase.CancelInvitationAsync(id);
            return Ok();
        }
    }
}
