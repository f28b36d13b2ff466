/*
 * Answers GET Healthz with an empty 200, and AllowAnonymous lifts the inherited Authorize so a
 * caller needs no credentials to check that the service responds.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace QuariLio.API.Controller
{
    [AllowAnonymous]
    public class HealthzController : QuariLioController
    {
        private readonly ILogger<HealthzController> _logger;
        public HealthzController(ILogger<HealthzController> logger)
        {
            _logger = logger;
        }

        [HttpGet]
        public IActionResult GetHealthz() => Ok();
    }
}
