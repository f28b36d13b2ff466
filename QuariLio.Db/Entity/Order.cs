using System;
using System.Linq;
using QuariLio.Common;

namespace QuariLio.Db.Entity
{
	public class Order
		: IEntity
	{
		public Guid Id { get; set; }

		public int Index { get; set; }

		public Guid WorkplaceId { get; set; }
		public virtual Workplace Workplace { get; set; }

		public Guid ClientId { get; set; }
		public virtual Client Client { get; set; }

		/// <summary>
		/// These are plain value columns with no key to Operation, so later edits to an Operation
		/// row do not change existing orders.
		/// </summary>
		public string OperationTitle { get; set; }
		public string OperationCode { get; set; }
		public int OperationStandardTime { get; set; }

		public DateTime TimeRequested { get; set; }
		public DateTime TimeEstimated { get; set; }
		public bool IsTimeFixed { get; set; }

		/// <summary>
		/// Nullable timestamps, unlike TimeRequested and TimeEstimated. Both mappings copy them as
		/// they are, null included.
		/// </summary>
		public DateTime? TimeEntered { get; set; }
		public DateTime? TimeFinished { get; set; }
		public DateTime? TimeCancelled { get; set; }

		public string Note { get; set; }

		public Domain.Order ToDomain() => new Domain.Order
		{
			Id = Id,
			Index = Index,
			WorkplaceId = WorkplaceId,
			ClientId = ClientId,
			BirthNumber = Client == null ? null : BirthNumber.TryParse(Client.BirthNumber),
			Operation = new Domain.Order.OperationInfo
			{
				Title = OperationTitle,
				Code = OperationCode,
				StandardTime = OperationStandardTime
			},
			TimeRequested = TimeRequested,
			IsTimeFixed = IsTimeFixed,
			TimeEstimated = TimeEstimated,
			TimeEntered = TimeEntered,
			TimeFinished = TimeFinished,
			TimeCancelled = TimeCancelled
		};

		/// <summary>
		/// domain.Operation must not be null, because its fields are read directly. Client and
		/// Workplace are left unset.
		/// </summary>
		public static Order FromDomain(Domain.Order domain) => new Order
		{
			Id = domain.Id,
			Index = domain.Index,
			WorkplaceId = domain.WorkplaceId,
			ClientId = domain.ClientId,
			OperationTitle = domain.Operation.Title,
			OperationCode = domain.Operation.Code,
			OperationStandardTime = domain.Operation.StandardTime,
			TimeRequested = domain.TimeRequested,
			IsTimeFixed = domain.IsTimeFixed,
			TimeEstimated = domain.TimeEstimated,
			TimeEntered = domain.TimeEntered,
			TimeFinished = domain.TimeFinished,
			TimeCancelled = domain.TimeCancelled
		};
	}
}
