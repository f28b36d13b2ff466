/*
 * Returns four enum types under Enum/<name> with 200, each as the list EnumResourceModel builds
 * for it; the inherited Authorize means callers must be authenticated.
 */
using QuariLio.API.Models;
using static QuariLio.Domain.Operation;
using Microsoft.AspNetCore.Mvc;

namespace QuariLio.API.Controller
{
    public class EnumController : QuariLioController
    {
        [HttpGet("WebMode")]
        public IActionResult GetOrderWebModes() => Ok(EnumResourceModel<WebMode>.ToList());

        [HttpGet("KioskMode")]
        public IActionResult GetOrderKioskModes() => Ok(EnumResourceModel<KioskMode>.ToList());

        [HttpGet("OperationCategory")]
        public IActionResult OperationCategory() => Ok(EnumResourceModel<OperationCategory>.ToList());

        [HttpGet("Weekday")]
        public IActionResult Weekday() => Ok(EnumResourceModel<WeekDay>.ToList());
    }
}
