/*
 * Turns exceptions thrown by controller actions into error responses. After an action runs, its
 * exception is matched by exact type to a status code and a Czech message. That result replaces
 * the action's, and the exception is marked handled. A separate factory formats invalid
 * model-state answers with the same response type.
 */
using System;
using System.Security.Authentication;
using QuariLio.API.Controller;
using QuariLio.Common.Exceptions;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace QuariLio.API.Exception
{
    public class HttpResponseExceptionFilter : IActionFilter, IOrderedFilter
    {
        /// <summary>
        /// Compares the runtime type exactly, so subclasses of the listed exceptions fall through
        /// to 500. For the message-based cases an empty message is replaced by a fixed default.
        /// Example: an InvalidOperationException with message "Slot taken" gives 400 with "Slot
        /// taken".
        /// </summary>
        private HttpException BuildException(System.Exception original)
        {
	        var type = original.GetType();
	        if (type == typeof(DuplicateUserNameException))
	        {
		        return new HttpException(
			        400,
			        string.IsNullOrEmpty(original.Message) ? "Tento email je již registrován." : original.Message
		        );
	        }

	        
	        if (type == typeof(InvalidOperationException))
	        {
		        return new HttpException(
			        400,
			        string.IsNullOrEmpty(original.Message) ? "Požadovaná operace není platná." : original.Message
		        );
	        }

	        // Validation failures keep their details by building the response from the exception
	        // itself rather than from its message.
	        if (type == typeof(ValidationException))
	        {
		        return new HttpException(
			        400,
			        HttpExceptionResponse.FromValidationException((ValidationException) original)
		        );
	        }
	        
	        if (type == typeof(AuthenticationException))
	        {
		        return new HttpException(
			        400,
			        string.IsNullOrEmpty(original.Message) ? "Přihlášení nebylo úspěšné." : original.Message
		        );
	        }
	        
	        // UnauthorizedAccessException maps to 401 while ForbiddenAccessException maps to 403,
	        // both with the same default text.
	        if (type == typeof(UnauthorizedAccessException))
	        {
		        return new HttpException(
			        401,
			        string.IsNullOrEmpty(original.Message) ? "K požadované operaci nemáte oprávnění." : original.Message
		        );
	        }
	        
	        if (type == typeof(ForbiddenAccessException))
	        {
		        return new HttpException(
			        403,
			        string.IsNullOrEmpty(original.Message) ? "K požadované operaci nemáte oprávnění." : original.Message
		        );
	        }

	        if (type == typeof(FormatException))
	        {
		        return new HttpException(
			        400,
			        string.IsNullOrEmpty(original.Message) ? "Formát není platný" : original.Message
		        );
	        }
	        
	        // Unmapped exceptions answer a plain 500 without their internal message.
	        return new HttpException(500, "Na serveru došlo k chybě.");
        }
        
        
        public void OnActionExecuting(ActionExecutingContext context) { }

        public void OnActionExecuted(ActionExecutedContext context)
        {
	        if (context.Exception == null)
	        {
		        return;
	        }

	        var exception = BuildException(context.Exception);
	        context.Result = new ObjectResult(exception.Response) {StatusCode = exception.Status};
	        context.ExceptionHandled = true;
        }

        /// <summary>
        /// A high Order nests this filter inside lower-ordered ones, so its OnActionExecuted sees
        /// the exception before theirs does, and they receive the already handled result.
        /// </summary>
        public int Order { get; } = int.MaxValue - 10;
    }
    
    public static class InvalidModelStateResponseFactoryExtensions
    {
	    public static IActionResult CustomErrorResponse(ActionContext actionContext)
	    {
		    return new BadRequestObjectResult(HttpExceptionResponse.FromActionContext(actionContext));
	    }
    }


}
