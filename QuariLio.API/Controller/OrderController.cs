/*
 * Exposes HTTP endpoints for orders and splits the work among three use cases. A doctor use case
 * adds notes, a history use case lists orders for one day, and a client use case creates and
 * cancels orders and finds free times. Each action awaits one call and answers 200, or 202 for
 * cancelling.
 */
using QuariLio.UseCase.Order;
using QuariLio.UseCase.Order.Model;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.API.Controller
{
    public class OrderController : QuariLioController
    {
        private readonly IDoctorOrderUseCase _doctorOrderUseCase;
        private readonly IClientOrderUseCase _clientOrderUseCase;
        private readonly IOrderHistoryUseCase _orderHistoryUseCase;

        public OrderController(
            IDoctorOrderUseCase doctorOrderUseCase,
            IOrderHistoryUseCase orderHistoryUseCase,
            IClientOrderUseCase clientOrderUseCase)
        {
            _doctorOrderUseCase = doctorOrderUseCase;
            _orderHistoryUseCase = orderHistoryUseCase;
            _clientOrderUseCase = clientOrderUseCase;
        }

        [HttpPut("{id}/Note")]
        public async Task<IActionResult> AddOrderNote(
            [FromRoute] Guid id,
            [FromBody] IDoctorOrderUseCase.AddNoteCommand command)
        {
            await _doctorOrderUseCase.AddNote(id, command);
            return Ok();
        }

        /// <summary>
        /// Neither query value is Required, so omitted values bind to Guid.Empty and
        /// DateTime.MinValue and are passed through unchanged.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<IEnumerable<OrderListingModel>>> ListOrders(
            [FromQuery] Guid workplaceId,
            [FromQuery] DateTime date)
        {
            return Ok(await _orderHistoryUseCase.ListForDateAsync(workplaceId, date));
        }

        [HttpPost("Client")]
        public async Task<ActionResult<IClientOrderUseCase.CreateOrderResult>> CreateOrder(
            [FromBody] IClientOrderUseCase.CreateOrderCommand command)
        {
            return Ok(await _clientOrderUseCase.CreateOrderAsync(command));
        }

        [HttpPatch("{id}/Cancel")]
        public async Task<ActionResult> CancelOrder([FromRoute] Guid id)
        {
            await _clientOrderUseCase.CancelOrderAsync(id);
            // Answers 202 Accepted with no body once the use case completes, not 200 as the other
            // actions do.
            return Accepted();
        }

        /// <summary>
        /// The request object is bound from individual query string values, not from a body.
        /// </summary>
        [HttpGet("AvailableTimes")]
        public async Task<ActionResult<DateTime[]>> ListAvailableTimes(
            [FromQuery] IClientOrderUseCase.AvailableTimeListingRequest request)
        {
            // Only the AvailableTimes array of the result is sent, as a bare JSON array of
            // DateTime values.
            var result = await _clientOrderUseCase.ListAvailableTimes(request);
            return Ok(result.AvailableTimes);
        }
    }
}
