using System;
using System.Linq;
using QuariLio.Domain;

namespace QuariLio.Db.Entity.Converter
{
	/// <summary>
	/// Converter pro převod entity na listingovací model do terminálu
	/// </summary>
	public static class OrderListingModelConverter
	{
		/// <summary>
		/// Převede entitu na model
		/// </summary>
		/// <param name="order">Entita</param>
		/// <param name="workplaceId">Identifikátor pracoviště</param>
		/// <returns>Listingovací model</returns>
		public static WorkplaceOrder ToOrderListingModel(this Db.Entity.Order order, Guid workplaceId)
			=> new WorkplaceOrder
			{
				Id = order.Id,
				WorkplaceId = order.WorkplaceId,
				Index = order.Index,
				BirthNumber = Common.BirthNumber.TryParse(order.Client?.BirthNumber),
				Operation = new Domain.Order.OperationInfo
				{
					Title = order.OperationTitle,
					Code = order.OperationCode,
					StandardTime = order.OperationStandardTime
				},
				TimeRequested = order.TimeRequested,
				IsTimeFixed = order.IsTimeFixed,
				TimeEstimated = order.TimeEstimated,
				TimeEntered = order.TimeEntered,
				TimeFinished = order.TimeFinished,
				TimeCancelled = order.TimeCancelled,
				Note = order.Note,
				DisplayName = ((order.Client?.WorkplaceClients?.FirstOrDefault(c => c.WorkplaceId == workplaceId))?.FullName) ?? "neznámý pacient"
			};
	}
}
