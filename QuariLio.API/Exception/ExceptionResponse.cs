/*
 * Turns failures into an HTTP status and a JSON-ready body. HttpException pairs the status with an
 * HttpExceptionResponse, built from an exception's messages, a given body, a message, or a message
 * plus a payload. The static factories build the validation form of the body: a fixed default
 * message and a list of ValidationError items, one per failing field, with camel-cased field
 * names. ValidationError compares by value, so equal field and message pairs count as one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuariLio.Common;
using QuariLio.Common.Exceptions;
using Microsoft.AspNetCore.Mvc;

namespace QuariLio.API.Exception
{
	public class HttpException : System.Exception
	{
		public int Status { get; }

		public HttpExceptionResponse Response { get; }

		/// <summary>
		/// Keeps only the messages, not the stack trace, so nothing beyond the messages reaches the
		/// client.
		/// </summary>
		public HttpException(int status, System.Exception ex)
		{
			Status = status;
			Response = new HttpExceptionResponse
			{
				Message = ex.Message,
				InnerMessage = ex.InnerException?.Message
			};
		}

		public HttpException(int status, HttpExceptionResponse response)
		{
			Status = status;
			Response = response;
		}
		
		public HttpException(int status, string message)
		{
			Status = status;
			Response = new HttpExceptionResponse
			{
				Message = message
			};
		}

		/// <summary>
		/// Adds an arbitrary payload to the response body alongside the message.
		/// </summary>
		public HttpException(int status, string message, object obj)
			: this(status, message)
		{
			// Response was just created by the chained constructor, so setting Object here cannot
			// hit null.
			Response.Object = obj;
		}
	}
	
	public class HttpExceptionResponse
	{
		public string Message { get; set; }
		
		public string InnerMessage { get; set; }

		public object Object { get; set; }

		public IEnumerable<ValidationError> Errors { get; set; }

		/// <summary>
		/// Results may be null, in which case Errors stays null; field names are camel-cased to
		/// match JSON property names.
		/// </summary>
		public static HttpExceptionResponse FromValidationException(ValidationException ex)
		{
			// Errors is a deferred Select over the results, so the mapping runs only when the list
			// is enumerated, for example during serialization.
			return new HttpExceptionResponse
			{
				Message = string.IsNullOrEmpty(ex.Message) ? "Opravte prosím chyby ve formuláři." : ex.Message,
				Errors = ex.Results?.Select(
					modelError => new ValidationError
					{
						Field = modelError.MemberNames.FirstOrDefault()?.ToCamelCase(),
						Message = modelError.ErrorMessage,
					}
				)
			};
		}
		
		public static HttpExceptionResponse FromActionContext(ActionContext actionContext)
		{
			// Only model-state entries with at least one error become items, and each item keeps
			// just its first error's message; a key with three errors yields one item.
			return new HttpExceptionResponse
			{
				Message = "Opravte prosím chyby ve formuláři.",
				Errors = actionContext.ModelState
					.Where(modelError => modelError.Value.Errors.Count > 0)
					.Select(
						modelError =>
							new ValidationError
							{
								Field = modelError.Key.ToCamelCase(),
								Message = modelError.Value.Errors.FirstOrDefault()?.ErrorMessage
							}
					)
			};
		}
	}
	
	public class ValidationError
	{
		public string Field { get; set; }
		
		public string Message { get; set; }

		public override bool Equals(object obj)
		{
			// Null and objects of any other type compare unequal.
			if (!(obj is ValidationError other))
			{
				return false;
			}

			return Equals(Field, other.Field) && Equals(Message, other.Message);
		}

		public override int GetHashCode()
		{
			// Equal Field and Message give equal hashes, matching Equals, so sets and Distinct
			// merge duplicates.
			return HashCode.Combine(Field, Message);
		}
	}
}
