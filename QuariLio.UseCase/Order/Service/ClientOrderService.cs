/*
 * Handles web orders that a signed-in account makes for its own clients at a fixed time. Listing
 * and creating both use WebOperationAsync, which checks that the operation belongs to the doctor
 * and workplace and is valid for the web. Both also use AvailableTimesAsync, which turns the
 * doctor's weekly schedule and the workplace's existing orders into free start times. Creating and
 * cancelling run under the workplace's line lock, where the order is saved, mirrored to the
 * real-time store and the line re-adjusted in that order. The confirmation mail is sent after the
 * lock, once the order exists.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using QuariLio.Common.DateTimeUtils;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.Domain.DoctorSchedule;
using QuariLio.LineLocker;
using QuariLio.UseCase.Client.Port.Out;
using QuariLio.UseCase.Doctor.Port.Out;
using QuariLio.UseCase.DoctorSchedule.Port;
using QuariLio.UseCase.Line;
using QuariLio.UseCase.Operation.Port.Out;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using QuariLio.UseCase.WorkplaceClient;
using static QuariLio.Domain.Operation;
using static QuariLio.UseCase.Order.IClientOrderUseCase;

namespace QuariLio.UseCase.Order.Service
{
    public class ClientOrderService : IClientOrderUseCase
    {
        /// <summary>
        /// Count of working days handed to DoctorCalendarBuilder.Build, so each listing spans that
        /// many working days from the start date.
        /// </summary>
        private const int WorkingDays = 7;

        private readonly IApplicationContext _context;
        private readonly IConfiguration _configuration;
        private readonly IClientLoadPort _clientLoadPort;
        private readonly IDoctorLoadPort _doctorLoadPort;
        private readonly IUserAccountLoadPort _userAccountLoadPort;
        private readonly IOperationLoadPort _operationLoadPort;
        private readonly IScheduleEntryListingPort _scheduleListingPort;
        private readonly IWorkplaceClientWebUseCase _workplaceClientWebUseCase;
        private readonly IOrderLoadPort _orderLoadPort;
        private readonly IOrderSavePort _orderSavePort;
        private readonly IRealTimeDbSavePort _realTimeDbPort;
        private readonly IClientOrderTransactionalEmailPort _emailPort;
        private readonly ILineLocker _lineLocker;
        private readonly ILineAdjuster _lineAdjuster;

        public ClientOrderService(IApplicationContext context, IConfiguration configuration,
            IClientLoadPort clientLoadPort, IDoctorLoadPort doctorLoadPort, IUserAccountLoadPort userAccountLoadPort,
            IOperationLoadPort operationLoadPort, IScheduleEntryListingPort scheduleListingPort,
            IWorkplaceClientWebUseCase workplaceClientWebUseCase, IOrderLoadPort orderLoadPort,
            IOrderSavePort orderSavePort, IRealTimeDbSavePort realTimeDbPort,
            IClientOrderTransactionalEmailPort emailPort, ILineLocker lineLocker, ILineAdjuster lineAdjuster)
        {
            _context = context;
            _configuration = configuration;
            _clientLoadPort = clientLoadPort;
            _doctorLoadPort = doctorLoadPort;
            _userAccountLoadPort = userAccountLoadPort;
            _operationLoadPort = operationLoadPort;
            _scheduleListingPort = scheduleListingPort;
            _workplaceClientWebUseCase = workplaceClientWebUseCase;
            _orderLoadPort = orderLoadPort;
            _orderSavePort = orderSavePort;
            _realTimeDbPort = realTimeDbPort;
            _emailPort = emailPort;
            _lineLocker = lineLocker;
            _lineAdjuster = lineAdjuster;
        }

        public async Task<AvailableTimeListingResult> ListAvailableTimes(AvailableTimeListingRequest request)
        {
            var operation = await WebOperationAsync(request.OperationId, request.WorkplaceId, request.DoctorId);
            // Only the date is kept, so a From of 14:30 still lists that whole day from midnight.
            var from = (request.From ?? DateTime.UtcNow).Date;
            return new AvailableTimeListingResult
            {
                AvailableTimes = await AvailableTimesAsync(operation, request.DoctorId, request.WorkplaceId, from)
            };
        }

        public async Task<CreateOrderResult> CreateOrderAsync(CreateOrderCommand command)
        {
            // The client must belong to the signed-in person's account. A missing client is
            // refused with the same exception as someone else's client.
            var accountId = _context.RequirePerson().AccountId;
            var client = await _clientLoadPort.GetByIdAsync(command.ClientId);
            if (client == null || client.AccountId != accountId)
                throw new ForbiddenAccessException();

            var operation = await WebOperationAsync(command.OperationId, command.WorkplaceId, command.DoctorId);
            // ListAvailableTimes does not check the web mode, so a Call operation still shows
            // times but is refused here. OnlyRegistered operations also need a registered
            // workplace client.
            if (operation.Web == WebMode.Call)
                throw new InvalidOperationException("Na tento úkon se objednejte telefonicky.");

            // GetOrJoinAsync runs before the registration check, so its effect on the workplace
            // client stays even when the order is then refused.
            var workplaceClient = await _workplaceClientWebUseCase.GetOrJoinAsync(command.WorkplaceId, client);
            if (operation.Web == WebMode.OnlyRegistered && !workplaceClient.IsRegistered)
                throw new InvalidOperationException("Tento úkon je jen pro registrované pacienty.");

            // The free times are computed again inside the workplace's lock, so no other locked
            // change on that workplace can come between the check and the create.
            var order = await _lineLocker.RunLockedAsync(command.WorkplaceId, async () =>
            {
                // Contains needs an exact DateTime match, so the requested time must be one of the
                // starts that ListAvailableTimes returned for that day.
                var times = await AvailableTimesAsync(operation, command.DoctorId, command.WorkplaceId, command.Time.Date);
                if (!times.Contains(command.Time))
                    throw new InvalidOperationException("Zvolený čas není volný.");

                // Both bounds are the requested time. The new index is one more than the highest
                // found, so indexes 1, 2 and 5 give 6, and DefaultIfEmpty(0) makes the first index
                // 1.
                var sameDay = await _orderLoadPort.AtWorkplaceByDateRange(command.WorkplaceId, command.Time, command.Time);
                // A web order is fixed to its chosen time, and its estimate starts at that same
                // time.
                var created = await _orderSavePort.CreateAsync(new Domain.Order
                {
                    Index = sameDay.Select(o => o.Index).DefaultIfEmpty(0).Max() + 1,
                    ClientId = client.Id,
                    WorkplaceId = command.WorkplaceId,
                    Operation = new Domain.Order.OperationInfo
                    {
                        Title = operation.Title,
                        Code = operation.Code,
                        StandardTime = operation.StandardTime
                    },
                    TimeRequested = command.Time,
                    IsTimeFixed = true,
                    TimeEstimated = command.Time
                });
                // The order returned by the save port, with its id, is the one that gets mirrored
                // and later used for the mail and the result.
                await _realTimeDbPort.Add(created);
                // The line adjustment runs last inside the lock, after the new order is saved and
                // mirrored.
                await _lineAdjuster.AdjustAsync(command.WorkplaceId);
                return created;
            });

            // The account and the doctor are loaded only for the mail, so a failure from here on
            // leaves the order created.
            var account = await _userAccountLoadPort.GetByIdAsync(accountId);
            var doctor = await _doctorLoadPort.GetByIdAsync(command.DoctorId);
            // The order time is kept in UTC and converted to Prague time only for the mail. The
            // cancel link joins the FRONTEND_URL setting with the order id.
            await _emailPort.SendOrderCreatedAsync(new IClientOrderTransactionalEmailPort.SendOrderCreatedInfo
            {
                EmailTo = account.Email,
                BirthNumber = client.BirthNumber.ToString(),
                OrderIndex = order.Index,
                OrderDateTime = order.TimeRequested.FromUtcToPrague(),
                OperationTitle = operation.Title,
                DoctorName = doctor.FullName,
                CancelUrl = $"{_configuration["FRONTEND_URL"]}/order/{order.Id}/cancel"
            });

            // The returned time is the UTC TimeRequested, not the Prague time used in the mail.
            return new CreateOrderResult { Id = order.Id, Index = order.Index, Time = order.TimeRequested };
        }

        public async Task CancelOrderAsync(Guid id)
        {
            // Only the account that owns the order's client may cancel. A missing client also
            // fails the check, because a null account id never equals the caller's.
            var accountId = _context.RequirePerson().AccountId;
            var order = await _orderLoadPort.GetByIdAsync(id) ?? throw new InvalidOperationException("Objednávka nebyla nalezena.");
            var client = await _clientLoadPort.GetByIdAsync(order.ClientId);
            if (client?.AccountId != accountId)
                throw new ForbiddenAccessException();

            await _lineLocker.RunLockedAsync(order.WorkplaceId, async () =>
            {
                // An order that has already entered or is finished can no longer be cancelled.
                if (order.TimeEntered != null || order.IsFinished())
                    throw new InvalidOperationException("Objednávku již nelze zrušit.");

                // The cancel time is saved, then mirrored, and then the line is re-adjusted.
                order.TimeCancelled = DateTime.UtcNow;
                await _orderSavePort.UpdateTimingAsync(order);
                await _realTimeDbPort.UpdateAsync(order);
                await _lineAdjuster.AdjustAsync(order.WorkplaceId);
                return order;
            });
        }

        /// <summary>
        /// The doctor's operation on the workplace, when it is offered on the web.
        /// </summary>
        private async Task<Domain.Operation> WebOperationAsync(Guid operationId, Guid workplaceId, Guid doctorId)
        {
            // A missing operation, one of another workplace or doctor, and one not valid for the
            // web all give the same refusal.
            var operation = await _operationLoadPort.GetByIdAsync(operationId);
            if (operation == null || operation.WorkplaceId != workplaceId || operation.DoctorId != doctorId ||
                !operation.IsValid(Domain.Order.Source.Web))
                throw new InvalidOperationException("Úkon není na webu nabízen.");
            return operation;
        }

        /// <summary>
        /// The free start times for the operation over the next working days of the doctor's
        /// schedule in the operation's categories; the workplace's orders of that period are taken.
        /// </summary>
        private async Task<DateTime[]> AvailableTimesAsync(Domain.Operation operation, Guid doctorId, Guid workplaceId, DateTime from)
        {
            // Null categories count as none, so no schedule entry matches and the result is empty.
            var categories = operation.Categories ?? new OperationCategory[0];
            // A null schedule counts as empty, and entries whose start and end give no TimeRange
            // are dropped.
            var schedule = (await _scheduleListingPort.GetScheduleForDoctorOnWorkplaceAsync(doctorId, workplaceId)
                            ?? Enumerable.Empty<IScheduleEntryListingPort.ScheduleEntryModel>())
                .Select(e => new RegularScheduleEntry
                {
                    OperationCategory = e.OperationCategory,
                    DayOfWeek = e.DayOfWeek,
                    TimeRange = TimeRange.Of(e.StartTime, e.EndTime)
                })
                .Where(e => e.TimeRange != null)
                .ToArray();

            // Build walks on until it has found the working days, so it needs at least one entry it can use.
            if (!schedule.Any(e => categories.Contains(e.OperationCategory)))
                return new DateTime[0];

            // from is marked as UTC without shifting its value. The calendar covers WorkingDays
            // working days in the operation's categories.
            var calendar = DoctorCalendarBuilder.FromSchedule(schedule)
                .Build(DateTime.SpecifyKind(from.Date, DateTimeKind.Utc), WorkingDays, categories);
            // The first and last working day bound the orders loaded as taken.
            var days = calendar.WorkingDays.Select(d => d.Date).ToArray();
            // Every non-cancelled order at the workplace blocks time, whatever its doctor. It
            // blocks from its estimated time for its operation's standard minutes, so an order at
            // 9:00 with 20 minutes takes 9:00 to 9:20.
            var taken = (await _orderLoadPort.AtWorkplaceByDateRange(workplaceId, days.Min(), days.Max()))
                .Where(o => o.TimeCancelled == null)
                .Select(o => new DateRange(o.TimeEstimated, o.TimeEstimated.AddMinutes(o.Operation.StandardTime)))
                .ToArray();

            // FromCalendar checks each candidate start for the operation's standard length against
            // the taken ranges, and only the available starts are returned.
            return OrderTime.FromCalendar(calendar, operation.StandardTime, taken)
                .Where(t => t.IsAvailable)
                .Select(t => t.Time)
                .ToArray();
        }
    }
}
