/*
 * Exposes account endpoints that pass each request body to a use case and answer 200 on success;
 * failures surface as exceptions for the API's exception filter to map. Requesting a password
 * reset, completing it and confirming an email are marked AllowAnonymous, so callers without a
 * token can reach them. The other actions fall under whatever authorization would otherwise apply.
 */
using System.Threading.Tasks;
using QuariLio.API.Models;
using QuariLio.UseCase.UserAccount;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace QuariLio.API.Controller
{


	public class AccountController : QuariLioController
	{
		
		private readonly ILogger<AccountController> _logger;
		private readonly IResetPasswordUseCase _resetPasswordUseCase;
		private readonly IChangePasswordUseCase _changePasswordUseCase;
		private readonly IUserAccountUseCase _userAccountUseCase;

		public AccountController(
			ILogger<AccountController> logger, 
			IResetPasswordUseCase resetPasswordUseCase, 
			IChangePasswordUseCase changePasswordUseCase,
			IUserAccountUseCase userAccountUseCase
		) {
			_logger = logger;
			_resetPasswordUseCase = resetPasswordUseCase;
			_changePasswordUseCase = changePasswordUseCase;
			_userAccountUseCase = userAccountUseCase;
		}

		[HttpGet]
		public async Task<ActionResult<IUserAccountUseCase.AccountInfoModel>> GetCurrentUserInfo()
		{
			// The use case's model converts implicitly to ActionResult, so a successful call
			// answers 200 with the account info as body.
			return await _userAccountUseCase.GetAccountInfo();
		}


		[HttpPatch]
		public async Task<ActionResult> UpdateUser([FromBody] IUserAccountUseCase.UpdateAccountCommand command)
		{
			await _userAccountUseCase.UpdateAccountAsync(command);
			
			return Ok();
		}
		
		
		/// <summary>
		/// Returns the same confirmation text whatever the use case did, as long as it does not
		/// throw. The user name from the body is written to the log before the request is handled.
		/// </summary>
		[HttpPost("ResetPassword")]
		[AllowAnonymous]
		public async Task<ActionResult> ResetPasswordRequest([FromBody] IResetPasswordUseCase.ResetPasswordRequestCommand requestCommand)
		{
			_logger.LogInformation($"Reset password requested for user {requestCommand.UserName}.");
			await _resetPasswordUseCase.RequestResetPassword(requestCommand);
			return Ok(new ApiResult { Message = "Požadavek na změnu hesla byl odeslán na Váš email. Pokračujte podle pokynů ve Vaší schránce."});
		}
		
		/// <summary>
		/// Shares the ResetPassword route with the POST above; the HTTP verb tells requesting a
		/// reset apart from completing it with the command's data.
		/// </summary>
		[HttpPatch("ResetPassword")]
		[AllowAnonymous]
		public async Task<ActionResult> ResetPassword([FromBody] IResetPasswordUseCase.ResetPasswordCommand command)
		{
			_logger.LogInformation($"Resetting password for user {command.UserName}.");
			await _resetPasswordUseCase.ResetPassword(command);
			_logger.LogInformation($"Password for user {command.UserName} was set.");
			return Ok(new ApiResult { Message = "Vaše heslo bylo změněno." });
		}

		[HttpPatch("ChangePassword")]
		public async Task<ActionResult> ChangePassword(IChangePasswordUseCase.ChangePasswordCommand command)
		{
			await _changePasswordUseCase.ChangePasswordAsync(command);
			
			return Ok();
		}


		[AllowAnonymous]
		[HttpPatch("ConfirmEmail")]
		public async Task<ActionResult> ConfirmEmail(IUserAccountUseCase.ConfirmEmailCommand command)
		{
			await _userAccountUseCase.ConfirmEmailAsync(command);
			
			return Ok();
		} 
	}
}
