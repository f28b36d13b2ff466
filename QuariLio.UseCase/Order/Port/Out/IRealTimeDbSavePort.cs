using System.Threading.Tasks;

namespace QuariLio.UseCase.Order.Port.Out
{
    /// <summary>
    /// The real-time mirror of today's lines.
    /// </summary>
    public interface IRealTimeDbSavePort
    {
        Task Add(Domain.Order order);
        Task UpdateAsync(Domain.Order order);
    }
}
