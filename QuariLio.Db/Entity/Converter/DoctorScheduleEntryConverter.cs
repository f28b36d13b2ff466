using System;
using QuariLio.Db.Entity;
using QuariLio.UseCase.DoctorSchedule.Port;

namespace QuariLio.Db.Entity.Converter
{
	/// <summary>
	/// Maps a schedule row one to one to the listing model without using the navigations.
	/// </summary>
	public static class DoctorScheduleEntryConverter
	{
		/// <summary>
		/// Transformuje entitu na model pro listingovací read model
		/// </summary>
		/// <param name="entity">Entita</param>
		/// <returns>Listingovací model</returns>
		public static IScheduleEntryListingPort.ScheduleEntryModel EntityToModel(DoctorScheduleEntry entity)
			=> new IScheduleEntryListingPort.ScheduleEntryModel
			{
				Id = entity.Id,
				WorkplaceId = entity.WorkplaceId,
				DoctorId = entity.DoctorId,
				OperationCategory = entity.OperationCategory,
				DayOfWeek = entity.DayOfWeek,
				StartTime = entity.StartTime,
				EndTime = entity.EndTime
			};
	}
}
