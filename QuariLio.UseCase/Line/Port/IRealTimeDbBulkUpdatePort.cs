/*
 * Pushes a batch of changed orders to the real-time database.
 */
using System.Threading.Tasks;

namespace QuariLio.UseCase.Line.Port
{
    public interface IRealTimeDbBulkUpdatePort
    {
        Task UpdateBulkAsync(params Domain.Order[] orders);
    }
}
