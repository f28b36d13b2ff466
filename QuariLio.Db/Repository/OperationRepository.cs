/*
 * Binds the generic operation repository to SmartLineDbContext so it can be constructed with that
 * context directly.
 */
using QuariLio.Db.Entity;
using QuariLio.Db.Entity.Converter;
using QuariLio.Domain;
using QuariLio.UseCase.Workplace.Port.Out;

namespace QuariLio.Db.Repository
{
    public class OperationRepository : OperationRepository<SmartLineDbContext>
    {
        public OperationRepository(SmartLineDbContext db) : base(db)
        {
        }
    }
}
