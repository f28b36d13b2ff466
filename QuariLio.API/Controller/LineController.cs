/*
 * Exposes HTTP endpoints over a line of orders. A GET returns today's line from the listing use
 * case. PATCH endpoints finish, cancel, take or carry out orders through the order use case, and
 * each wraps the awaited result in a 200 OK response.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;

using QuariLio.UseCase.Order;
using QuariLio.UseCase.Order.Model;
using QuariLio.UseCase.Line;


namespace QuariLio.API.Controller
{
    public class LineController : QuariLioController
    {
        private readonly IWpfOrderUseCase _wpfOrderUseCase;
        private readonly ILineListingUseCase _lineListingUseCase;

        /// <summary>
        /// Both dependencies arrive through constructor injection; the order use case serves every
        /// PATCH endpoint.
        /// </summary>
        public LineController(IWpfOrderUseCase wpfOrderUseCase, ILineListingUseCase lineListingUseCase)
        {
            _wpfOrderUseCase = wpfOrderUseCase;
            _lineListingUseCase = lineListingUseCase;
        }


        /// <summary>
        /// Has no route template, so it answers GET at the controller's own route.
        /// </summary>
        [HttpGet]
        public async Task<ActionResult<IEnumerable<OrderListingModel>>> GetTodayLine()
            => Ok(await _lineListingUseCase.TodayLine());

        /// <summary>
        /// Returns 200 OK with whatever result the use case produces; the controller maps no other
        /// status.
        /// </summary>
        [HttpPatch("Finish")]
        public async Task<ActionResult<IDoctorOrderUseCase.ProcessLineResult>> FinishCurrentVisit()
            => Ok(await _wpfOrderUseCase.FinishCurrentOrderAsync());

        [HttpPatch("FinishAndTakeNext")]
        public async Task<ActionResult<IDoctorOrderUseCase.EnteringProcessLineResult>> FinishCurrentAndTakeNextOrder()
            => Ok(await _wpfOrderUseCase.FinishCurrentAndTakeNextOrderAsync());

        /// <summary>
        /// Unlike FinishAndTakeNext, the caller picks the order to take, passed as orderId in the
        /// query string.
        /// </summary>
        [HttpPatch("FinishAndTake")]
        public async Task<ActionResult<IDoctorOrderUseCase.EnteringProcessLineResult>> FinishCurrentAndTakeOrder([FromQuery] Guid orderId)
            => Ok(await _wpfOrderUseCase.FinishCurrentAndTakeOrderAsync(orderId));

        [HttpPatch("Cancel")]
        public async Task<ActionResult<IDoctorOrderUseCase.ProcessLineResult>> CancelOrder([FromQuery] Guid orderId)
            => Ok(await _wpfOrderUseCase.CancelAsync(orderId));

        [HttpPatch("CarryOutNow")]
        public async Task<ActionResult<IDoctorOrderUseCase.ProcessLineResult>> CarryOutOrderNow([FromQuery] Guid orderId)
            => Ok(await _wpfOrderUseCase.CarryOutNowAsync(orderId));

    }
}
