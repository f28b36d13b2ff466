using System;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Line
{
    /// <summary>
    /// Re-estimates the times of a workplace's line for today and saves and mirrors what changed.
    /// Call it under the workplace's ILineLocker.
    /// </summary>
    public interface ILineAdjuster
    {
        Task AdjustAsync(Guid workplaceId);
    }
}
