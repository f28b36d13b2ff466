/*
 * Converts a doctor row to and from the domain doctor, using the names and account link inherited
 * from Person.
 */
using System;
using System.Collections.Generic;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Lékař
	/// </summary>
	public class Doctor
		: Person
		, IEntity
	{
		public Guid Id { get; set; }

		// 1:N
		public virtual ICollection<DoctorWorkplace> Workplaces { get; set; }


		// +-----------------------------------------------------------+
		// | Methods                                                   |
		// +-----------------------------------------------------------+

		public static Doctor FromDomain(Domain.Doctor domain)
			=> new Doctor()
			{
				Id = domain.Id,
				FirstName = domain.FirstName,
				LastName = domain.LastName,
				AccountId = domain.AccountId
			};


		public Domain.Doctor ToDomain()
		{
			// The domain doctor gets AccountId.Value, so a row with no linked account throws
			// InvalidOperationException here instead of converting.
			if (!AccountId.HasValue)
				throw new InvalidOperationException("Doktor musí mít přiřazen účet.");

			// Workplaces is not carried over into the domain object.
			return new Domain.Doctor(Id)
			{
				FirstName = FirstName,
				LastName = LastName,
				AccountId = AccountId.Value
			};
		}
	}
}
