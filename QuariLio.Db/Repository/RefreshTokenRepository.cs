/*
 * Binds the generic refresh token repository to SmartLineDbContext.
 */
namespace QuariLio.Db.Repository
{
	public class RefreshTokenRepository : RefreshTokenRepository<SmartLineDbContext>
	{
		public RefreshTokenRepository(SmartLineDbContext db) : base(db)
		{

		}
	}
}
