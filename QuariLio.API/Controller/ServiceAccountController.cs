using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using QuariLio.UseCase.ServiceAccount;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using static QuariLio.UseCase.ServiceAccount.IServiceAccountUseCase;
using ValidationException = QuariLio.Common.Exceptions.ValidationException;

namespace QuariLio.API.Controller
{
    /// <summary>
    /// Service account endpoints for a workplace; the route prefix and shared behaviour come from
    /// QuariLioController.
    /// </summary>
    public class ServiceAccountController : QuariLioController
    {
        private readonly IServiceAccountUseCase _serviceAccountUseCase;
        private ILogger<ServiceAccountController> _logger;

        public ServiceAccountController(ILogger<ServiceAccountController> logger, IServiceAccountUseCase serviceAccountUseCase)
        {
            _logger = logger;
            _serviceAccountUseCase = serviceAccountUseCase;
        }

        /// <summary>
        /// Used to retieve service accounts based on workplaceId.
        /// </summary>
        /// <param name="workplaceId">Workplace id for which we want to retieve service accounts.</param>
        [HttpGet]
        [ProducesResponseType(200)]
        public async Task<ActionResult<IEnumerable<ServiceAccountModel>>> GetServiceAccountsForWorkplace([FromQuery] Guid workplaceId)
        {
            var accounts = await _serviceAccountUseCase.GetForWorkplaceAsync(workplaceId);

            return Ok(accounts);
        }

        /// <summary>
        /// Used to create service accounts for specific workplace.
        /// </summary>
        /// <param name="command">Parameters for creation of service account.</param>
        /// <returns>Result from creation of service account.</returns>
        [HttpPost]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<CreateAccountResult>> CreateServiceAccount(
            CreateAccountCommand command)
        {
            _logger.LogInformation("Create service account for workplace {WorkplaceId} request: {Description}, type {AccountType}",
                command.WorkplaceId, command.Description, command.AccountType);

            var result = await _serviceAccountUseCase.CreateAsync(command);

            // The Location header points at the workplace listing, since this controller has no
            // single-account GET; the route value name must match that action's workplaceId query
            // parameter.
            return CreatedAtAction(nameof(GetServiceAccountsForWorkplace), new { workplaceId = command.WorkplaceId }, result);
        }

        /// <summary>
        /// Used to delete service account by id.
        /// </summary>
        /// <param name="id">Account id.</param>
        /// <returns>Nothing.</returns>
        [HttpDelete("{id}")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<ActionResult> DeleteServiceAccount([FromRoute] Guid id)
        {
            await _serviceAccountUseCase.DeleteAsync(id);

            return Ok();
        }

        /// <summary>
        /// Used to reset PIN for service account.
        /// </summary>
        [HttpPatch("ResetPin")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<ActionResult> ResetPin([FromBody] ResetPinCommand command)
        {
            // Only the account name is logged; the command may carry PIN data, so no other fields
            // should be added to this message.
            _logger.LogInformation("PIN reset requested for account {AccountName}", command.UserName);

            await _serviceAccountUseCase.ResetPinAsync(command);

            return Ok();
        }

        /// <summary>
        /// Get account info based on account name and password.
        /// Account name is passed via X-Account header and password is passed via X-Password hedaer.
        /// </summary>
        /// <returns>Account information.</returns>
        /// <exception cref="ValidationException">In case any required header params are missing.</exception>
        [HttpGet("AccountInfo")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<ServiceAccountInfoModel>> GetAccountInfo(
            [FromHeader(Name = "X-Account")] string userName,
            [FromHeader(Name = "X-Password")] string password)
        {
            // Both headers are checked before throwing so one response lists every missing header,
            // not just the first.
            var headerValidationResults = new List<ValidationResult>();
            // Empty header values are treated the same as absent ones, so an empty name or
            // password is rejected here and never reaches the use case.
            if (string.IsNullOrEmpty(userName))
            {
                headerValidationResults.Add(
                    new ValidationResult(
                        $"Account name header is missing.",
                            new[] { "X-Account" }));
            }
            if (string.IsNullOrEmpty(password))
            {
                headerValidationResults.Add(
                    new ValidationResult(
                        $"Password header is missing.",
                            new[] { "X-Password" }));
            }

            if (headerValidationResults.Count > 0)
            {
                // Thrown rather than returned; the 400 response relies on handling of
                // ValidationException outside this action.
                throw new ValidationException(
                    "Missing required header parameters.",
                    headerValidationResults);
            }

            var command = new GetAccountInfoCommand
            {
                UserName = userName,
                Password = password,
            };

            var result = await _serviceAccountUseCase.GetAccountInfoAsync(command);

            // A null result, such as an unknown name or wrong password, becomes 404 rather than
            // 400, so callers can tell bad credentials from missing headers.
            if (result is null)
            {
                return NotFound();
            }

            // Returned directly, relying on ActionResult<T> implicit conversion, which yields 200
            // with the model as body.
            return result;
        }
    }
}
