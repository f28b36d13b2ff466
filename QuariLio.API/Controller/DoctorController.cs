/*
 * Exposes doctor HTTP endpoints that pass all work to two injected use cases: reads go to the
 * listing use case, and creating doctors or doctor identities goes to the registration use case.
 * The controller keeps no state beyond these two references and only maps use-case results to HTTP
 * responses. Both create actions answer 201 with a Location header that points at GetDoctorById,
 * so that action's name and route must stay in step with them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.Common;
using QuariLio.UseCase.Doctor;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace QuariLio.API.Controller
{
    public class DoctorController : QuariLioController
    {
        private readonly IDoctorRegisterUseCase _doctorRegisterUseCase;
        private readonly IDoctorListingUseCase _doctorListingUseCase;

        public DoctorController(IDoctorRegisterUseCase doctorRegisterUseCase, IDoctorListingUseCase doctorListingUseCase)
        {
            _doctorRegisterUseCase = doctorRegisterUseCase;
            _doctorListingUseCase = doctorListingUseCase;
        }

        [HttpGet("{id}")]
        [AllowAnonymous]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        public async Task<ActionResult<IDoctorListingUseCase.DoctorDetailModel>> GetDoctorById([FromRoute] Guid id)
        {
            var doctor = await _doctorListingUseCase.GetByIdAsync(id);

            // A null result from the use case is the only path to 404; any other value is returned
            // as 200.
            if (doctor is null)
            {
                return NotFound();
            }

            return Ok(doctor);
        }

        [HttpGet]
        [AllowAnonymous]
        [ProducesResponseType(200)]
        public async Task<ActionResult<IEnumerable<IDoctorListingUseCase.DoctorDetailModel>>> FindDoctor([FromQuery] Guid workplaceId)
        {
            // A request without a workplaceId query value binds to Guid.Empty, so it lists every
            // doctor rather than filtering.
            if (workplaceId == Guid.Empty)
            {
                var doctors = await _doctorListingUseCase.GetAllAsync();

                return Ok(doctors);
            }
            else
            {
                var doctors = await _doctorListingUseCase.GetByWorkplaceIdAsync(workplaceId);

                return Ok(doctors);
            }
        }

        /// <summary>
        /// Anonymous access is allowed here, while the Identity endpoints fall back to whatever
        /// authorization QuariLioController or global policy applies.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<IDoctorRegisterUseCase.RegisterDoctorResult>> RegisterDoctor([FromBody] IDoctorRegisterUseCase.RegisterDoctorCommand registerDoctor)
        {
            var newDoctor = await _doctorRegisterUseCase.RegisterDoctorAsync(registerDoctor);

            // Produces 201 with a Location header built from GetDoctorById and newDoctor.Id, and
            // returns the result as the body.
            return CreatedAtAction(nameof(GetDoctorById), new { id = newDoctor.Id }, newDoctor);
        }

        [HttpPost("Identity")]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<IDoctorRegisterUseCase.AddDoctorIdentityResult>> AddDoctorIdentity([FromBody] IDoctorRegisterUseCase.AddDoctorIdentityCommand command)
        {
            var newDoctorIdentity = await _doctorRegisterUseCase.AddDoctorIdentityAsync(command);

            // Names the "Doctor" controller explicitly; the Location header uses the identity
            // result's Id as GetDoctorById's id.
            return CreatedAtAction(nameof(GetDoctorById), "Doctor", new { id = newDoctorIdentity.Id }, newDoctorIdentity);
        }

        [HttpGet("Identity")]
        [ProducesResponseType(200)]
        public async Task<ActionResult<IDoctorListingUseCase.DoctorDetailModel>> GetDoctorIdentities()
        {
            // Nothing is read from the request; the listing use case decides which records belong
            // to the current user.
            var identities = await _doctorListingUseCase.GetByCurrentUserAsync();

            return Ok(identities);
        }
    }
}
