/*
 * Handles kiosk orders by splitting reads and writes across two use cases. Lookups go through
 * IOrderListingUseCase, while placing an order and validating a client go through
 * IKioskOrderUseCase. A placed order's 201 response points back at the lookup action, using the id
 * that the kiosk use case returns.
 */
using QuariLio.UseCase.Order;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using static QuariLio.UseCase.Order.IKioskOrderUseCase;

namespace QuariLio.API.Controller
{
    public class KioskController : QuariLioController
    {
        private readonly IKioskOrderUseCase _kioskOrderUseCase;
        private readonly IOrderListingUseCase _orderListingUseCase;
        public KioskController(IKioskOrderUseCase kioskOrderUseCase, IOrderListingUseCase orderListingUseCase)
        {
            _kioskOrderUseCase = kioskOrderUseCase;
            _orderListingUseCase = orderListingUseCase;
        }

        [HttpGet("Order/{id}")]
        public async Task<ActionResult<UseCase.Order.Model.OrderDetailModel>> GetKioskOrderById([FromRoute] Guid id)
        {
            var order = await _orderListingUseCase.GetByIdAsync(id);
            return Ok(order);
        }

        /// <summary>
        /// Because of ApiController, the unattributed command binds from the request body, and an
        /// invalid model gets an automatic 400 before the use case runs.
        /// </summary>
        [HttpPost("Order")]
        [ProducesResponseType(201)]
        [ProducesResponseType(400)]
        public async Task<ActionResult<PlaceOrderResult>> PlaceKioskOrder(PlaceOrderCommand command)
        {
            var response = await _kioskOrderUseCase.PlaceOrderAsync(command);
            // Location becomes Kiosk/Order/{Id}; the anonymous property Id fills the id route
            // parameter because route values match case-insensitively.
            return CreatedAtAction(nameof(GetKioskOrderById), new { response.Id }, response);
        }

        [HttpGet("Validate")]
        [ProducesResponseType(200)]
        public async Task<ActionResult<ValidateClientResult>> ValidateKioskClientRequest([FromQuery] ValidateClientRequest request)
        {
            var response = await _kioskOrderUseCase.ValidateClientAsync(request);
            return Ok(response);
        }
    }
}
