using System.ComponentModel.DataAnnotations.Schema;
using QuariLio.Domain;
using Microsoft.EntityFrameworkCore;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Detailní informace o účtu
	/// </summary>
	[Owned]
	public class AccountInfo
	{
		/// <summary>
		/// Jméno
		/// </summary>
		public string FirstName { get; set; }

		/// <summary>
		/// Příjmení
		/// </summary>
		public string LastName { get; set; }

		/// <summary>
		/// Telefoní kontakt
		/// </summary>
		public string Phone { get; set; }
	}
}
