using System;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using QuariLio.UseCase.Operation.Port.Out;
using QuariLio.Domain;

namespace QuariLio.Db.Repository
{
	public class OperationRepository<T> : IOperationLoadPort, IOperationSavePort
		where T : SmartLineDbContext
	{
		private readonly T _db;

		public OperationRepository(T db)
		{
			_db = db;
		}
		public async Task<Operation> GetByIdAsync(Guid id) =>
			(await _db.Operations
				.AsNoTracking()
				.FirstOrDefaultAsync(o => o.Id == id))
			?.ToDomain();

		// Utilities
		private IQueryable<Db.Entity.Operation> Unassigned() =>
			_db.Operations
				.Where(o => o.WorkplaceId == null && o.DoctorId == null);

		private IQueryable<Db.Entity.Operation> ForDoctorOnWorkplace(Guid doctorId, Guid workplaceId) =>
			_db.Operations
				.Where(o => o.WorkplaceId == workplaceId && o.DoctorId == doctorId);

		public async Task<IEnumerable<Operation>> GetUnassignedAsync() =>
			(await Unassigned()
				.AsNoTracking()
				.OrderBy(o => o.Index)
				.ToListAsync())
			.Select(o => o.ToDomain());

		public async Task<IEnumerable<Operation>> GetForWorkplaceAsync(Guid workplaceId) =>
			(await _db.Operations
				.AsNoTracking()
				.Where(o => o.WorkplaceId == workplaceId)
				.OrderBy(o => o.Index)
				.ToListAsync())
			.Select(o => o.ToDomain());

		public async Task<IEnumerable<Operation>> GetForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId) =>
			(await ForDoctorOnWorkplace(doctorId, workplaceId)
				.AsNoTracking()
				.OrderBy(o => o.Index)
				.ToListAsync())
			.Select(o => o.ToDomain());

		public async Task<IEnumerable<Operation>> GetMissingForDoctorOnWorkplaceAsync(Guid doctorId, Guid workplaceId)
		{
			var forDoctorOnWorkplace = (await ForDoctorOnWorkplace(doctorId, workplaceId)
				.AsNoTracking()
				.ToListAsync())
				.Select(o => o.ToDomain());

			// Workplace operations pass through StripIndex before the comparison below. Contains
			// then relies on Operation's own equality against the doctor's mapped operations.
			var forWorkplace = (await GetForWorkplaceAsync(workplaceId))
				.Select(o => o.StripIndex());

			return forWorkplace.Where(o => !forDoctorOnWorkplace.Contains(o));
		}

		public async Task<Operation> CreateAsync(Operation operation)
		{
			var model = Db.Entity.Operation.FromDomain(operation);
			// Any Id on the incoming domain object is replaced, so the returned Operation carries
			// the newly generated key.
			model.Id = Guid.NewGuid();

			_db.Operations.Add(model);
			await _db.SaveChangesAsync();

			return model.ToDomain();
		}

		public async Task UpdateAsync(Guid id, Operation operation)
		{
			// The row is fetched with tracking so the field assignments below are written by
			// SaveChangesAsync.
			var orig = await _db.Operations.FirstOrDefaultAsync(o => o.Id == id);

			if (orig == null)
			{
				throw new InvalidOperationException("Úkon nebyl nalezen.");
			}

			// Index, WorkplaceId and DoctorId are not copied here; positions change only through
			// UpdatePositionAsync.
			orig.Code = operation.Code;
			orig.Title = operation.Title;
			orig.StandardTime = operation.StandardTime;
			orig.Web = operation.Web;
			orig.Kiosk = operation.Kiosk;
			orig.Categories = operation.Categories;

			await _db.SaveChangesAsync();
		}

		public async Task UpdatePositionAsync(IEnumerable<Operation> operations)
		{
			var updated = operations.ToList();

			// The materialized Id list becomes an IN filter. Input Ids with no matching row are
			// ignored, and for a duplicated Id the first entry's Index wins.
			foreach (var original in _db.Operations.Where(o => updated.Select(op => op.Id).Contains(o.Id)))
			{
				original.Index = updated.First(o => o.Id == original.Id).Index;
			}

			await _db.SaveChangesAsync();
		}

		public async Task DeleteAsync(Guid id)
		{
			var orig = await _db.Operations.FirstOrDefaultAsync(o => o.Id == id);

			if (orig == null)
			{
				throw new InvalidOperationException("Úkon nebyl nalezen.");
			}

			// Throws rather than silently ignoring a missing Id, the same as UpdateAsync.
			_db.Remove(orig);
			await _db.SaveChangesAsync();
		}
	}
}
