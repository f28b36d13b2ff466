/*
 * Reads and writes orders through Entity Framework, with a non-generic subclass binding the
 * context type to SmartLineDbContext. Today queries compare the date part of TimeRequested with
 * the current UTC date. Workplace listings load each order's client with its WorkplaceClients and
 * convert through ToOrderListingModel for the requested workplace. Writes either add a new order
 * or change a tracked row in place, followed by SaveChangesAsync. Timing updates copy only the
 * five time fields through _updateTiming.
 */
using System;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.Line.Port;

using QuariLio.Domain;
using QuariLio.Db.Entity.Converter;

namespace QuariLio.Db.Repository
{
	public class OrderRepository : OrderRepository<SmartLineDbContext>
	{
		public OrderRepository(SmartLineDbContext db) : base(db)
		{
		}
	}
	public class OrderRepository<T> : IOrderLoadPort, IOrderSavePort, ILineListingPort
		where T : SmartLineDbContext
	{
		private readonly T _db;

		/// <summary>
		/// An expression rather than a delegate, so Entity Framework can translate it inside Where.
		/// DateTime.UtcNow is read when the query runs. For example, an order requested at 23:30 on
		/// one day stops matching once the UTC date rolls over.
		/// </summary>
		public readonly System.Linq.Expressions.Expression<Func<Db.Entity.Order, bool>> CurrentOrders =
			order => order.TimeRequested.Date == DateTime.UtcNow.Date;

		public OrderRepository(T db)
		{
			_db = db;
		}
		/// <summary>
		/// No AsNoTracking here, so the loaded entity stays attached to the context.
		/// </summary>
		public async Task<Order> GetByIdAsync(Guid id) =>
			(await _db.Orders
				.FirstOrDefaultAsync(o => o.Id == id))
			?.ToDomain();

		public async Task<IEnumerable<Order>> GetTodayAsync() =>
			(await _db.Orders
				.AsNoTracking()
				.Where(o => o.TimeRequested.Date == DateTime.UtcNow.Date)
				.ToListAsync())
			.Select(o => o.ToDomain());

		/// <summary>
		/// The Include makes client workplace links available to ToOrderListingModel. TodayLine
		/// runs the same query.
		/// </summary>
		public async Task<IEnumerable<WorkplaceOrder>> GetTodayForWorkplaceAsync(Guid workplaceId) =>
			(await _db.Orders
				.AsNoTracking()
				.Include(o => o.Client.WorkplaceClients)
				.Where(o => o.WorkplaceId == workplaceId)
				.Where(CurrentOrders)
				.ToListAsync())
			.Select(o => o.ToOrderListingModel(workplaceId));

		public async Task<IEnumerable<WorkplaceOrder>> GetForWorkplaceAsync(Guid workplaceId, DateTime date) =>
			(await _db.Orders
				.AsNoTracking()
				.Include(o => o.Client.WorkplaceClients)
				.Where(o => o.WorkplaceId == workplaceId)
				.Where(o => o.TimeRequested.Date == date.Date)
				.ToListAsync())
			.Select(o => o.ToOrderListingModel(workplaceId));

		/// <summary>
		/// Both bounds compare dates only and are inclusive. With startDate the 1st and endDate the
		/// 3rd at 00:00, an order at 18:00 on the 3rd is still returned.
		/// </summary>
		public async Task<IEnumerable<Order>> AtWorkplaceByDateRange(Guid workplaceId, DateTime startDate, DateTime endDate) =>
			(await _db.Orders
				.AsNoTracking()
				.Where(o => o.WorkplaceId == workplaceId)
				.Where(o => o.TimeRequested.Date >= startDate.Date && o.TimeRequested.Date <= endDate.Date)
				.ToListAsync())
			.Select(o => o.ToDomain());


		// Listing
		public async Task<IEnumerable<WorkplaceOrder>> TodayLine(Guid workplaceId) =>
			(await _db.Orders
				.AsNoTracking()
				.Include(o => o.Client.WorkplaceClients)
				.Where(o => o.WorkplaceId == workplaceId)
				.Where(CurrentOrders)
				.ToListAsync())
			.Select(o => o.ToOrderListingModel(workplaceId));


		// Saving
		public async Task<Order> CreateAsync(Order order)
		{
			// No Id is assigned here; the key is whatever FromDomain or the database supplies.
			var model = Db.Entity.Order.FromDomain(order);

			_db.Orders.Add(model);
			await _db.SaveChangesAsync();

			return model.ToDomain();
		}

		public async Task AddNote(Guid orderId, string note)
		{
			// A missing order makes the method return without error, unlike UpdateTimingAsync,
			// which throws.
			var orig = _db.Orders.FirstOrDefault(o => o.Id == orderId);

			if (orig == null)
			{
				return;
			}

			orig.Note = note;
			await _db.SaveChangesAsync();
		}

		public async Task<Order> UpdateTimingAsync(Order order)
		{
			// An empty Id is rejected before any query.
			if (order.Id == Guid.Empty)
			{
				throw new InvalidOperationException("Cannot update order without ID specified.");
			}

			var original = _db.Orders.FirstOrDefault(o => o.Id == order.Id);

			if (original == null)
			{
				throw new InvalidOperationException("Order not found.");
			}

			_updateTiming(original, order);

			await _db.SaveChangesAsync();

			return original.ToDomain();
		}

		public async Task UpdateTimingBulkAsync(IEnumerable<Order> orders)
		{
			var updated = orders.ToList();

			// Ids with no row are skipped. Single throws if the input holds two orders with the
			// same matching Id.
			foreach (var orig in _db.Orders.Where(o => updated.Select(e => e.Id).Contains(o.Id)))
			{
				_updateTiming(orig, updated.Single(o => o.Id == orig.Id));
			}

			await _db.SaveChangesAsync();
		}

		// Utilities
		private void _updateTiming(Db.Entity.Order original, Order newValues)
		{
			// Only changes the tracked entity; callers must save afterwards.
			original.TimeEstimated = newValues.TimeEstimated;
			original.TimeFinished = newValues.TimeFinished;
			original.TimeRequested = newValues.TimeRequested;
			original.TimeEntered = newValues.TimeEntered;
			original.TimeCancelled = newValues.TimeCancelled;
		} 
	}
}
