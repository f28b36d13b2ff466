using System;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Přiřazení doktora k pracovišti
	/// </summary>
	public class DoctorWorkplace
	{
		/// <summary>
		/// Join entity with no Id of its own; the pair of DoctorId and WorkplaceId identifies the
		/// row.
		/// </summary>
		public Guid DoctorId { get; set; }
		public Doctor Doctor { get; set; }

		public Guid WorkplaceId { get; set; }
		public Workplace Workplace { get; set; }
	}
}
