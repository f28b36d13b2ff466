/*
 * Manages which doctors belong to a workplace, through invitations. A doctor of the workplace
 * creates an invitation with a random code and a seven-day expiry, and the invited doctor receives
 * a link carrying the workplace id and the code. AcceptInvitationAsync takes that pair back,
 * checks it against the stored invitation and the caller, and passes the code to the save port.
 * Listing, cancelling and removing need the caller to be a doctor of that workplace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using QuariLio.Common.Exceptions;
using QuariLio.Context;
using QuariLio.Domain;
using QuariLio.UseCase.Doctor.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using QuariLio.UseCase.Workplace.Port.Out;
using static QuariLio.UseCase.Workplace.IDoctorWorkplaceUseCase;

namespace QuariLio.UseCase.Workplace.Service
{
    public class DoctorWorkplaceService : IDoctorWorkplaceUseCase
    {
        /// <summary>
        /// Lifetime of an invitation; at creation ValidTo is UtcNow plus seven days.
        /// </summary>
        private static readonly TimeSpan InvitationValidity = TimeSpan.FromDays(7);

        private readonly IApplicationContext _context;
        private readonly IConfiguration _configuration;
        private readonly IWorkplacePermissionsService _permissions;
        private readonly IWorkplaceSavePort _workplaceSavePort;
        private readonly IWorkplaceLoadPort _workplaceLoadPort;
        private readonly IDoctorWorkplaceInvitationSavePort _invitationSavePort;
        private readonly IDoctorWorkplaceInvitationLoadPort _invitationLoadPort;
        private readonly IDoctorLoadPort _doctorLoadPort;
        private readonly IUserAccountLoadPort _userAccountLoadPort;
        private readonly IDoctorTransactionalEmailPort _emailPort;

        public DoctorWorkplaceService(IApplicationContext context, IConfiguration configuration,
            IWorkplacePermissionsService permissions, IWorkplaceSavePort workplaceSavePort,
            IWorkplaceLoadPort workplaceLoadPort, IDoctorWorkplaceInvitationSavePort invitationSavePort,
            IDoctorWorkplaceInvitationLoadPort invitationLoadPort, IDoctorLoadPort doctorLoadPort,
            IUserAccountLoadPort userAccountLoadPort, IDoctorTransactionalEmailPort emailPort)
        {
            _context = context;
            _configuration = configuration;
            _permissions = permissions;
            _workplaceSavePort = workplaceSavePort;
            _workplaceLoadPort = workplaceLoadPort;
            _invitationSavePort = invitationSavePort;
            _invitationLoadPort = invitationLoadPort;
            _doctorLoadPort = doctorLoadPort;
            _userAccountLoadPort = userAccountLoadPort;
            _emailPort = emailPort;
        }

        public async Task RemoveDoctorFromWorkplace(Guid workplaceId, Guid doctorId)
        {
            // Rights are checked for the caller only; doctorId itself is not checked here.
            await _permissions.CheckDoctorAsync(workplaceId);
            await _workplaceSavePort.RemoveDoctorAsync(doctorId, workplaceId);
        }

        public async Task<IEnumerable<DoctorWorkplaceInvitationModel>> ListInvitationsAsync(Guid workplaceId)
        {
            await _permissions.CheckDoctorAsync(workplaceId);

            // DoctorName is null when an invitation comes back without its Doctor loaded.
            return (await _invitationLoadPort.GetForWorkplaceAsync(workplaceId))
                .Select(i => new DoctorWorkplaceInvitationModel
                {
                    Id = i.Id,
                    WorkplaceId = i.WorkplaceId,
                    DoctorId = i.DoctorId,
                    DoctorName = i.Doctor?.FullName,
                    ValidTo = i.ValidTo
                })
                .ToList();
        }

        public async Task<Guid> CreateInvitationAsync(CreateDoctorWorkplaceInvitationCommand command)
        {
            await _permissions.CheckDoctorAsync(command.WorkplaceId);

            // The invited doctor must exist; a missing doctor ends the call before anything is
            // saved.
            var doctor = await _doctorLoadPort.GetByIdAsync(command.DoctorId)
                         ?? throw new InvalidOperationException("Lékař nebyl nalezen.");
            var workplaceDoctors = await _doctorLoadPort.GetByWorkplaceIdAsync(command.WorkplaceId);
            // The inviter is the workplace doctor that the current user is; First throws if none
            // matches.
            var inviter = workplaceDoctors.First(d => _context.CurrentUser.IsGivenDoctor(d.Id));

            // The code, not the invitation id, goes into the link, and GetByCode later looks it
            // up.
            var code = Guid.NewGuid();
            // The invitation is saved before the mail, so the mailed code can already be found.
            var invitation = await _invitationSavePort.CreateAsync(new DoctorWorkplaceInvitation
            {
                WorkplaceId = command.WorkplaceId,
                DoctorId = doctor.Id,
                CreatedById = inviter.Id,
                AuhtorizationCode = code,
                ValidTo = DateTime.UtcNow.Add(InvitationValidity)
            });

            var account = await _userAccountLoadPort.GetByIdAsync(doctor.AccountId);
            var workplace = await _workplaceLoadPort.GetByIdAsync(command.WorkplaceId);
            // AcceptUrl is FRONTEND_URL + "/workplace/invitation/accept?workplaceId=" + the
            // workplace id + "&code=" + the code, with both Guids in their default string form.
            await _emailPort.SendWorkplaceInviteAsync(new IDoctorTransactionalEmailPort.SendWorkplaceInvitationCommand
            {
                Email = account.Email,
                CreatedBy = inviter.FullName,
                Street = $"{workplace.Street} {workplace.HouseNr}",
                City = workplace.City,
                ZIP = workplace.ZIP,
                AcceptUrl = $"{_configuration["FRONTEND_URL"]}/workplace/invitation/accept" +
                            $"?workplaceId={command.WorkplaceId}&code={code}"
            });

            // Returns the invitation id, which CancelInvitationAsync takes; the code is not
            // returned.
            return invitation.Id;
        }

        public async Task AcceptInvitationAsync(Guid workplaceId, Guid code)
        {
            // A caller is required, but the right to accept comes from the invitation, not from
            // workplace membership.
            var caller = _context.RequireCaller();
            var invitation = await _invitationLoadPort.GetByCode(code);

            // An unknown code, a code for another workplace, or a past ValidTo all give the same
            // error; an invitation created on day 0 fails on day 8.
            if (invitation == null || invitation.WorkplaceId != workplaceId || invitation.ValidTo < DateTime.UtcNow)
                throw new InvalidOperationException("Pozvánka není platná.");

            // Only the invited doctor may accept. This runs after the validity check, so a stale
            // invitation reports invalid rather than forbidden.
            if (!caller.IsGivenDoctor(invitation.DoctorId))
                throw new ForbiddenAccessException();

            await _invitationSavePort.AcceptInvitationAsync(code);
        }

        public async Task CancelInvitationAsync(Guid id)
        {
            // The invitation is loaded first because the rights check uses its own workplace, not
            // one the caller supplies.
            var invitation = await _invitationLoadPort.GetById(id)
                             ?? throw new InvalidOperationException("Pozvánka nebyla nalezena.");

            await _permissions.CheckDoctorAsync(invitation.WorkplaceId);
            await _invitationSavePort.DeleteAsync(id);
        }
    }
}
