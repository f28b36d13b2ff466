using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace
{
    /// <summary>
    /// The doctors of a workplace: removal, and invitations of other doctors.
    /// </summary>
    public interface IDoctorWorkplaceUseCase
    {
        Task RemoveDoctorFromWorkplace(Guid workplaceId, Guid doctorId);
        Task<IEnumerable<DoctorWorkplaceInvitationModel>> ListInvitationsAsync(Guid workplaceId);

        /// <summary>
        /// Invites the doctor and mails the doctor's account an accept link; returns the invitation id.
        /// </summary>
        Task<Guid> CreateInvitationAsync(CreateDoctorWorkplaceInvitationCommand command);

        /// <summary>
        /// The invited doctor joins the workplace while the invitation is valid.
        /// </summary>
        Task AcceptInvitationAsync(Guid workplaceId, Guid code);

        Task CancelInvitationAsync(Guid id);

        public class CreateDoctorWorkplaceInvitationCommand
        {
            public Guid WorkplaceId { get; set; }
            public Guid DoctorId { get; set; }
        }

        public class DoctorWorkplaceInvitationModel
        {
            public Guid Id { get; set; }
            public Guid WorkplaceId { get; set; }
            public Guid DoctorId { get; set; }
            public string DoctorName { get; set; }
            public DateTime ValidTo { get; set; }
        }
    }
}
