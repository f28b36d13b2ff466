/*
 * Base for every controller here: it routes each subclass by its name without the Controller
 * suffix and requires an authenticated caller by default.
 */
using QuariLio.API.Exception;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace QuariLio.API.Controller
{
    [ApiController]
    [Route("[controller]")]
    [Authorize]
    [ProducesErrorResponseType(typeof(HttpExceptionResponse))]
    public class QuariLioController : ControllerBase
    {
    }
}
