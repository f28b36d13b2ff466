using System;
using static QuariLio.Domain.Operation;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Záznam v rozvrhu doktora
	/// </summary>
	public class DoctorScheduleEntry
		: IEntity
	{
		/// <summary>
		/// A weekly recurring slot, kept per doctor, workplace and operation category.
		/// </summary>
		public Guid Id { get; set; }

		public Guid DoctorId { get; set; }
		public Doctor Doctor { get; set; }

		public Guid WorkplaceId { get; set; }
		public Workplace Workplace { get; set; }

		/// <summary>
		/// StartTime and EndTime are times of day on DayOfWeek; nothing here checks that the start
		/// comes before the end.
		/// </summary>
		public OperationCategory OperationCategory { get; set; }

		/// <summary>
		/// Den v týdnu
		/// </summary>
		public DayOfWeek DayOfWeek { get; set; }

		/// <summary>
		/// Začátek intervalu
		/// </summary>
		public TimeSpan StartTime { get; set; }

		/// <summary>
		/// Konec intervalu
		/// </summary>
		public TimeSpan EndTime { get; set; }
	}
}
