/*
 * Sends the mail that invites a doctor to a workplace.
 */
using System.Threading.Tasks;

namespace QuariLio.UseCase.Workplace.Port.Out
{
    public interface IDoctorTransactionalEmailPort
    {
        Task SendWorkplaceInviteAsync(SendWorkplaceInvitationCommand command);

        public class SendWorkplaceInvitationCommand
        {
            public string Email { get; set; }
            /// <summary>
            /// Full name of the inviting doctor.
            /// </summary>
            public string CreatedBy { get; set; }
            /// <summary>
            /// DoctorWorkplaceService joins the street and the house number here, separated by a
            /// space.
            /// </summary>
            public string Street { get; set; }
            public string City { get; set; }
            public string ZIP { get; set; }
            public string AcceptUrl { get; set; }
        }
    }
}
