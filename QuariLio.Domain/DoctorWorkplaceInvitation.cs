/*
 * An invitation for a doctor to join a workplace, recording its creator, an AuhtorizationCode
 * value and the time it stays valid until.
 */
using System;

namespace QuariLio.Domain
{
    public class DoctorWorkplaceInvitation
    {
        public Guid Id { get; set; }
        public Guid WorkplaceId { get; set; }
        public Guid DoctorId { get; set; }
        public Doctor Doctor { get; set; }
        public Guid CreatedById { get; set; }
        public Guid AuhtorizationCode { get; set; }
        public DateTime ValidTo { get; set; }
        
    }
}
