using System;

namespace QuariLio.Db.Entity
{
	/// <summary>
	/// Úložiště refresh tokenů
	/// </summary>
	public class RefreshToken
		: IEntity
	{
		public Guid Id { get; set; }
		public Guid AccountId { get; set; }
		public string Token { get; set; }
		public DateTime ExpiresAt { get; set; }
		public DateTime CreatedAt { get; set; }
		public string CreatedByIp { get; set; }
		/// <summary>
		/// RevokedAt, RevokedByIp and ReplacedByToken may be null, and both mappings pass null
		/// through unchanged.
		/// </summary>
		public DateTime? RevokedAt { get; set; }
		public string RevokedByIp { get; set; }
		/// <summary>
		/// Holds a token string, not the Id of another row.
		/// </summary>
		public string ReplacedByToken { get; set; }

		public static RefreshToken FromDomain(Domain.RefreshToken domain)
		=>
		new RefreshToken
		{
			Id = domain.Id,
			AccountId = domain.AccountId,
			Token = domain.Token,
			ExpiresAt = domain.ExpiresAt,
			CreatedAt = domain.CreatedAt,
			CreatedByIp = domain.CreatedByIp,
			RevokedAt = domain.RevokedAt,
			RevokedByIp = domain.RevokedByIp,
			ReplacedByToken = domain.ReplacedByToken
		};

		public static Domain.RefreshToken ToDomain(RefreshToken token) =>
		new Domain.RefreshToken
		{
			Id = token.Id,
			AccountId = token.AccountId,
			Token = token.Token,
			ExpiresAt = token.ExpiresAt,
			CreatedAt = token.CreatedAt,
			CreatedByIp = token.CreatedByIp,
			RevokedAt = token.RevokedAt,
			RevokedByIp = token.RevokedByIp,
			ReplacedByToken = token.ReplacedByToken
		};
	}
}
