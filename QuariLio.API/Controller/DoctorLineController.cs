using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuariLio.API.Models;
using QuariLio.UseCase;
using QuariLio.UseCase.Line;
using QuariLio.UseCase.Order;
using QuariLio.UseCase.Order.Model;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace QuariLio.API.Controller
{
    /// <summary>
    /// Actions for doctors for managing their lines and work.
    /// </summary>
    public class DoctorLineController : QuariLioController
    {
        private readonly IDoctorOrderUseCase _doctorOrderUseCase;
        private readonly ILineListingUseCase _lineListingUseCase;

        /// <summary>
        /// Both use cases are supplied by dependency injection; every action only forwards its
        /// arguments to one of them and wraps the result in 200 OK.
        /// </summary>
        public DoctorLineController(IDoctorOrderUseCase doctorOrderUseCase,
            ILineListingUseCase lineListingUseCase)
        {
            _doctorOrderUseCase = doctorOrderUseCase;
            _lineListingUseCase = lineListingUseCase;
        }

        /// <summary>
        /// gets today lines for workplace that is on duty
        /// </summary>
        /// <param name="id">workplace id</param>
        /// <returns>list of today lines of workplace's services</returns>
        [HttpGet("{id}")]
        public async Task<ActionResult<IEnumerable<OrderListingModel>>> GetTodayLineForWorkplace(
            [FromRoute] Guid id)
        {
            // Whatever the use case returns, including an empty collection, is sent back as 200 OK
            // without change.
            var result = await _lineListingUseCase.TodayLine(id);
            return Ok(result);
        }

        /// <summary>
        /// Finish the current order. For doctors. 
        /// </summary>
        /// <param name="workplaceId">id of workplace where to handle</param>
        /// <returns>order that was finished</returns>
        [HttpPatch("Finish")]
        public async Task<ActionResult<IDoctorOrderUseCase.ProcessLineResult>> FinishCurrentVisit(
            [FromQuery] Guid workplaceId)
        {
            // workplaceId is not marked Required, so a request without it binds Guid.Empty instead
            // of failing model binding.
            var result = await _doctorOrderUseCase.FinishCurrentOrderAsync(workplaceId);
            return Ok(result);
        }

        /// <summary>
        /// Finish current order and take next one. For doctors.
        /// </summary>
        /// <param name="workplaceId">id of workplace where to handle orders</param>
        /// <returns>new order to enter and order that was finished</returns>
        [HttpPatch("FinishAndTakeNext")]
        public async Task<ActionResult<IDoctorOrderUseCase.EnteringProcessLineResult>>
            FinishCurrentAndTakeNextOrder([FromQuery] Guid workplaceId)
        {
            // The finished and the newly entered order both come back in one result, so the client
            // needs no second request to learn the new current order.
            var result = await _doctorOrderUseCase.FinishCurrentAndTakeNextOrderAsync(workplaceId);
            return Ok(result);
        }

        /// <summary>
        /// Finish current order and take selected one to process for doctors.
        /// </summary>
        /// <param name="workplaceId">id of workplace where to handle orders</param>
        /// <param name="orderId">id of order to handle next</param>
        /// <returns>new order to enter and order that was finished</returns>
        [HttpPatch("FinishAndTake")]
        public async Task<ActionResult<IDoctorOrderUseCase.EnteringProcessLineResult>>
            FinishCurrentAndTakeSelectedOrder([FromQuery] Guid workplaceId, [FromQuery] Guid orderId)
        {
            // The argument order matters: workplace first, then the order to take; both are Guids,
            // so swapping them still compiles.
            var result = await _doctorOrderUseCase.FinishCurrentAndTakeOrderAsync(
                workplaceId,
                orderId);
            return Ok(result);
        }

        /// <summary>
        /// Cancel order
        /// </summary>
        /// <param name="workplaceId">id of workplace where to handle orders</param>
        /// <param name="orderId">id of order to cancel</param>
        /// <returns>order that was selected to cancel and new entering order (if any)</returns>
        [HttpPatch("Cancel")]
        public async Task<ActionResult<IDoctorOrderUseCase.ProcessLineResult>>
            CancelOrder([FromQuery] Guid workplaceId, [FromQuery] Guid orderId)
        {
            // The result may also carry a new entering order, so the client should refresh its
            // current order from it and not assume none.
            var result = await _doctorOrderUseCase.CancelAsync(workplaceId, orderId);
            return Ok(result);
        }

        /// <summary>
        /// Carry out current arbitrary order now. Current order is cancelled.
        /// </summary>
        /// <param name="workplaceId">id of workplace where to carry out now</param>
        /// <param name="orderId">id of order to carry out now</param>
        /// <returns>order that carries out now and cancelled order</returns>
        [HttpPatch("CarryOutNow")]
        public async Task<ActionResult<IDoctorOrderUseCase.ProcessLineResult>>
            CarryOutOrderNow([FromQuery] Guid workplaceId, [FromQuery] Guid orderId)
        {
            // The use case cancels the current order as part of this call; the returned result
            // holds both the order carried out now and the cancelled one.
            var result = await _doctorOrderUseCase.CarryOutNowAsync(workplaceId, orderId);
            return Ok(result);
        }
    }
}
