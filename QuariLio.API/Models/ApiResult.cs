/*
 * Carries a human-readable message in successful response bodies.
 */
namespace QuariLio.API.Models
{
	public class ApiResult
	{
		public string Message { get; set; }
	}
}
