/*
 * Copies an operation between its row and domain forms field by field. Both directions keep the
 * same ten values. DoctorId and WorkplaceId are optional, and the Doctor and Workplace navigation
 * properties are not mapped in either direction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using static QuariLio.Domain.Operation;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Úkon
	/// </summary>
	public class Operation
		: IEntity
	{
		public Guid Id { get; set; }
		[Required]
		public string Title { get; set; }
		[Required]
		public string Code { get; set; }
		public int Index { get; set; }
		[Required]
		public int StandardTime { get; set; }
		/// <summary>
		/// Web and Kiosk use the mode types brought in by the static import of Domain.Operation.
		/// </summary>
		public WebMode Web { get; set; }
		public KioskMode Kiosk { get; set; }
		/// <summary>
		/// Assigned directly in both mappings, with no conversion of the array in these methods.
		/// </summary>
		public OperationCategory[] Categories { get; set; }
		/// <summary>
		/// A null DoctorId or WorkplaceId passes through both mappings unchanged.
		/// </summary>
		public Guid? DoctorId { get; set; }
		public virtual Doctor Doctor { get; set; }
		public Guid? WorkplaceId { get; set; }
		public virtual Workplace Workplace { get; set; }


		// +-----------------------------------------------------------+
		// | Methods                                                   |
		// +-----------------------------------------------------------+

		public Domain.Operation ToDomain()
			=> new Domain.Operation
			{
				Id = Id,
				Title = Title,
				Code = Code,
				Index = Index,
				StandardTime = StandardTime,
				Web = Web,
				Kiosk = Kiosk,
				Categories = Categories,
				WorkplaceId = WorkplaceId,
				DoctorId = DoctorId
			};

		/// <summary>
		/// Only the doctor and workplace ids are set, so the Doctor and Workplace navigations stay
		/// null on the new entity.
		/// </summary>
		public static Operation FromDomain(Domain.Operation domain)
			=> new Operation
			{
				Id = domain.Id,
				Title = domain.Title,
				Code = domain.Code,
				Index = domain.Index,
				StandardTime = domain.StandardTime,
				Web = domain.Web,
				Kiosk = domain.Kiosk,
				Categories = domain.Categories,
				WorkplaceId = domain.WorkplaceId,
				DoctorId = domain.DoctorId
			};
	}
}
