/*
 * Contract for creating a workplace from an address and a first doctor.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace
{
    public interface IWorkplaceCreateUseCase
    {
        /// <summary>
        /// Creates the workplace and makes the caller's doctor its first doctor.
        /// </summary>
        Task<CreateWorkplaceResult> CreateWorkplaceAsync(CreateWorkplaceCommand command);

        /// <summary>
        /// Data-annotation validation rejects null or empty values in the four address fields.
        /// </summary>
        public class CreateWorkplaceCommand
        {
            /// <summary>
            /// Unlike the address fields, DoctorId carries no annotation, so Validation.Validate
            /// does not check it.
            /// </summary>
            public Guid DoctorId { get; set; }
            [Required] public string Street { get; set; }
            [Required] public string HouseNr { get; set; }
            [Required] public string City { get; set; }
            [Required] public string ZIP { get; set; }
        }

        public class CreateWorkplaceResult
        {
            public Guid Id { get; set; }
        }
    }
}
