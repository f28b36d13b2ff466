using System;
using QuariLio.Domain;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Pozvání doktora k pracovišti
	/// </summary>
	public class DoctorWorkplaceInvitation
		: IEntity
	{
		// Pole
		public Guid Id { get; set; }

		public Guid WorkplaceId { get; set; }
		public Workplace Workplace { get; set; }

		public Guid DoctorId { get; set; }
		public Doctor Doctor { get; set; }

		/// <summary>
		/// The creator is also a Doctor, so each invitation references the Doctor table twice,
		/// through DoctorId and CreatedById.
		/// </summary>
		public Guid CreatedById { get; set; }
		public Doctor CreatedBy { get; set; }

		public Guid AuhtorizationCode { get; set; }

		public DateTime ValidTo { get; set; }


		// +-----------------------------------------------------------+
		// | Methods                                                   |
		// +-----------------------------------------------------------+

		public static DoctorWorkplaceInvitation FromDomain(Domain.DoctorWorkplaceInvitation domain)
			=> new DoctorWorkplaceInvitation()
			{
				Id = domain.Id,
				DoctorId = domain.DoctorId,
				WorkplaceId = domain.WorkplaceId,
				CreatedById = domain.CreatedById,
				AuhtorizationCode = domain.AuhtorizationCode,
				ValidTo = domain.ValidTo
			};


		public Domain.DoctorWorkplaceInvitation ToDomain()
		{
			var result = new Domain.DoctorWorkplaceInvitation()
			{
				Id = Id,
				DoctorId = DoctorId,
				WorkplaceId = WorkplaceId,
				CreatedById = CreatedById,
				AuhtorizationCode = AuhtorizationCode,
				ValidTo = ValidTo
			};

			if (Doctor != null)
				result.Doctor = Doctor.ToDomain();

			return result;
		}
	}
}
