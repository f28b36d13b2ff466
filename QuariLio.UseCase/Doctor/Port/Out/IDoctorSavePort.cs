/*
 * Stores a new doctor and returns the saved one.
 */
using System.Threading.Tasks;

namespace QuariLio.UseCase.Doctor.Port.Out
{
    public interface IDoctorSavePort
    {
        Task<Domain.Doctor> CreateAsync(Domain.Doctor doctor);
    }
}
