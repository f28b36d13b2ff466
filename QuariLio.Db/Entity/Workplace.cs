/*
 * Converts a workplace between its row and domain forms, carrying only the id and the address
 * parts. The Doctors, Orders, Clients and ServiceAccounts collections are not touched by either
 * mapping, so an entity built by FromDomain has them all null.
 */
using System;
using System.Collections.Generic;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Pracoviště
	/// </summary>
	public class Workplace
		: IEntity
	{
		// Pole
		public Guid Id { get; set; }
		/// <summary>
		/// The address parts are separate strings. ZIP is kept as text, so its exact form, such as
		/// spaces or leading zeros, stays as given.
		/// </summary>
		public string Street { get; set; }
		public string HouseNr { get; set; }
		public string City { get; set; }
		public string ZIP { get; set; }
		/// <summary>
		/// Non-nullable and mapped in neither direction. An entity created by FromDomain therefore
		/// holds DateTime.MinValue here until something else assigns it.
		/// </summary>
		public DateTime TerminalLastSeenAt { get; set; }


		// +-----------------------------------------------------------+
		// | 1:N                                                       |
		// +-----------------------------------------------------------+

		/// <summary>
		/// Doktoři
		/// </summary>
		public ICollection<DoctorWorkplace> Doctors { get; set; }

		/// <summary>
		/// Objednávky
		/// </summary>
		public ICollection<Order> Orders { get; set; }

		/// <summary>
		/// Klienti
		/// </summary>
		public ICollection<WorkplaceClient> Clients { get; set; }

		/// <summary>
		/// Servisní Účty
		/// </summary>
		public ICollection<Account> ServiceAccounts { get; set; }

		// +-----------------------------------------------------------+
		// | Metody                                                    |
		// +-----------------------------------------------------------+

		public Domain.Workplace ToDomain()
			=> new Domain.Workplace
			{
				Id = Id,
				Street = Street,
				HouseNr = HouseNr,
				City = City,
				ZIP = ZIP
			};


		/// <summary>
		/// Transformuje pracoviště do DB entity
		/// </summary>
		/// <param name="domain">Pracoviště</param>
		public static Workplace FromDomain(Domain.Workplace domain)
			=> new Workplace
			{
				Id = domain.Id,
				Street = domain.Street,
				HouseNr = domain.HouseNr,
				City = domain.City,
				ZIP = domain.ZIP
			};
	}
}
