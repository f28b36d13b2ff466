/*
 * Binds the generic client repository to SmartLineDbContext.
 */
using QuariLio.Db.Entity;

namespace QuariLio.Db.Repository
{
    public class ClientRepository : ClientRepository<SmartLineDbContext>
    {
        public ClientRepository(SmartLineDbContext db) : base(db)
        {
        }
    }
}
