/*
 * Exposes HTTP endpoints for reading, creating, updating and deleting doctor schedule entries by
 * handing each request to a use case and, for reads and creation, mapping the returned use case
 * models into DoctorScheduleModel before responding. Reads go through the listing use case,
 * creation through the create use case, and both update and delete through the update use case.
 * The injected services are assigned once in the constructor and only read afterwards, so no call
 * order between the actions is needed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using QuariLio.API.Models;
using QuariLio.UseCase.DoctorSchedule;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace QuariLio.API.Controller
{
    public class DoctorScheduleController : QuariLioController
    {
        private readonly ILogger<DoctorScheduleController> _logger;
        private readonly IDoctorScheduleListingUseCase _listingUseCase;
        private readonly ICreateScheduleEntryUseCase _createUseCase;
        private readonly IUpdateScheduleUseCase _updateUseCase;

        public DoctorScheduleController(ILogger<DoctorScheduleController> logger,
            IDoctorScheduleListingUseCase listingUseCase,
            ICreateScheduleEntryUseCase createUseCase,
            IUpdateScheduleUseCase updateUseCase)
        {
            _logger = logger;
            _listingUseCase = listingUseCase;
            _createUseCase = createUseCase;
            _updateUseCase = updateUseCase;
        }

        /// <summary>
        /// Gets schedule by id.
        /// </summary>
        /// <param name="id">schedule id</param>
        /// <returns>schedule</returns>
        [HttpGet("{id}")]
        [ProducesResponseType((int) HttpStatusCode.OK)]
        public async Task<ActionResult<DoctorScheduleModel>> GetById([FromRoute] Guid id)
        {
            var result = await _listingUseCase.GetById(id);
            return Ok(DoctorScheduleModel.FromUseCaseModel(result));
        }

        /// <summary>
        /// Gets schedule for particular doctor and workplace.
        /// </summary>
        /// <param name="doctorId">doctor id</param>
        /// <param name="workplaceId">workplace id</param>
        /// <param name="dayOfWeek">selected day of the week (optional)</param>
        /// <returns>result schedule collection</returns>
        [HttpGet]
        [ProducesResponseType((int) HttpStatusCode.OK)]
        public async Task<ActionResult<IEnumerable<DoctorScheduleModel>>> GetSchedule(
            [FromQuery, Required] Guid doctorId, [FromQuery, Required] Guid workplaceId,
            [FromQuery] DayOfWeek? dayOfWeek)
        {
            // The optional day of week is passed into the filter unchanged, so an omitted query
            // value arrives as null alongside the two required ids.
            var result =
                await _listingUseCase.GetScheduleForDoctorOnWorkplaceAsync(
                    doctorId,
                    workplaceId,
                    new IDoctorScheduleListingUseCase.DoctorScheduleFilter
                    {
                        DayOfWeek = dayOfWeek
                    });

            // Each use case model is mapped one by one; the projection is lazy and only runs when
            // the response is serialized.
            return Ok(result.Select(DoctorScheduleModel.FromUseCaseModel));
        }

        /// <summary>
        /// Creates new doctor schedule entry.
        /// </summary>
        /// <param name="model">schedule entry</param>
        /// <returns>new created schedule entry</returns>
        [HttpPost]
        [ProducesResponseType((int) HttpStatusCode.Created)]
        [ProducesResponseType((int) HttpStatusCode.BadRequest)]
        public async Task<ActionResult<DoctorScheduleModel>>
            CreateScheduleEntry([FromBody] CreateScheduleModel model)
        {
            // Logged before the use case runs, so the entry appears even if creation then throws.
            _logger.LogInformation(
                $"Creating schedule entry for doctor {model.DoctorId} on workplace {model.WorkplaceId}.");

            var result = await _createUseCase.CreateScheduleEntryAsync(model.ToCommand());

            // Answers 201 with a Location that points at the GetById action for the new id; the
            // "GetById" string must match that method's name, or the link cannot be generated
            // after a rename.
            return CreatedAtAction("GetById", new {id = result.Id},
                DoctorScheduleModel.FromUseCaseModel(result));
        }

        /// <summary>
        /// Updates doctor schedule entry
        /// </summary>
        /// <param name="id">id of schedule</param>
        /// <param name="model">command to update</param>
        /// <returns>result of updating</returns>
        [HttpPut("{id}")]
        [ProducesResponseType((int) HttpStatusCode.Created)]
        [ProducesResponseType((int) HttpStatusCode.BadRequest)]
        public async Task<ActionResult<DoctorScheduleModel>> UpdateScheduleEntry([FromRoute] Guid id,
            [FromBody] UpdateScheduleModel model)
        {
            // Only the doctor and workplace from the body are logged; the entry id comes from the
            // route.
            _logger.LogInformation(
                $"Updating schedule entry for doctor {model.DoctorId} on workplace {model.WorkplaceId}.");

            // The route id picks the entry and the body becomes the update command; the use case
            // returns nothing here.
            await _updateUseCase.UpdateScheduleEntryAsync(id, model.ToCommand());

            // Answers 200 with no body rather than the updated entry.
            return Ok();
        }

        /// <summary>
        /// Deletes schedule entry.
        /// </summary>
        /// <param name="id">id of schedule entry</param>
        /// <returns>result of deleting</returns>
        [HttpDelete("{id}")]
        [ProducesResponseType((int) HttpStatusCode.OK)]
        public async Task<IActionResult> DeleteScheduleEntry([FromRoute] Guid id)
        {
            _logger.LogInformation($"Deleting doctor schedule entry {id}.");

            // Deletion is handled by the update use case, not a separate one.
            await _updateUseCase.DeleteEntryAsync(id);

            return Ok();
        }
    }
}
