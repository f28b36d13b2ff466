/*
 * Binds each outbound port interface the use cases depend on to the adapter class that implements
 * it: database repositories, a Firestore real-time store, a distributed-cache line locker and the
 * email senders. ConfigurePorts is an extension on IServiceCollection and registers every binding
 * as transient, so each injection builds a fresh adapter and no instance is shared between two
 * ports, even when one class backs both. No interface is registered twice, so the order of these
 * calls does not change which adapter a port resolves to.
 */
using QuariLio.Db.Repository;
using QuariLio.DistributedCache;
using QuariLio.LineLocker.Port;
using QuariLio.Messaging;
using QuariLio.Messaging.Email;
using QuariLio.Messaging.Email.SendGrid;
using QuariLio.RealTimeDb.Firestore;
using QuariLio.UseCase.Authentication.Port;
using QuariLio.UseCase.DoctorSchedule.Port;
using QuariLio.UseCase.Line.Port;
using QuariLio.UseCase.Operation.Port.Out;
using QuariLio.UseCase.Order.Port.Out;
using QuariLio.UseCase.PingPong.Port;
using QuariLio.UseCase.Workplace.Port.Out;
using QuariLio.UseCase.UserAccount.Port.Out;
using Microsoft.Extensions.DependencyInjection;
using QuariLio.UseCase.Client.Port.Out;
using QuariLio.UseCase.ClientImport.Port;
using QuariLio.UseCase.Doctor.Port.Out;
using QuariLio.UseCase.ServiceAccount.Port.Out;
using QuariLio.UseCase.WorkplaceClient.Port;

namespace QuariLio.API.Configuration
{
    public static class Ports
    {
        public static void ConfigurePorts(this IServiceCollection services)
        {
            // UserAccountRepository implements three ports, each registered separately, so a use
            // case that takes two of them receives two distinct repository objects.
            services.AddTransient<IUserAccountSavePort, UserAccountRepository>();
            services.AddTransient<IUserAccountLoadPort, UserAccountRepository>();
            services.AddTransient<IUserAccountChangePasswordPort, UserAccountRepository>();

            services.AddTransient<IRefreshTokenPort, RefreshTokenRepository>();

            services.AddTransient<IServiceAccountSavePort, ServiceAccountRepository>();
            services.AddTransient<IServiceAccountLoadPort, ServiceAccountRepository>();
            services.AddTransient<IServiceAccountDeletePort, ServiceAccountRepository>();

            services.AddTransient<IDoctorSavePort, DoctorRepository>();
            services.AddTransient<IDoctorLoadPort, DoctorRepository>();

            services.AddTransient<IClientSavePort, ClientRepository>();
            services.AddTransient<IClientLoadPort, ClientRepository>();

            services.AddTransient<IWorkplaceSavePort, WorkplaceRepository>();
            services.AddTransient<IWorkplaceLoadPort, WorkplaceRepository>();

            // The ping-pong port is bound to WorkplaceRepository rather than to an adapter of its
            // own.
            services.AddTransient<IPingPongPort, WorkplaceRepository>();
            services.AddTransient<IWorkplaceClientLoadPort, WorkplaceClientRepository>();

            services.AddTransient<IWorkplaceClientSavePort, WorkplaceClientRepository>();

            services.AddTransient<IWorkplaceClientBulkSavePort, WorkplaceClientRepository>();

            services.AddTransient<IOperationLoadPort, OperationRepository>();
            services.AddTransient<IOperationSavePort, OperationRepository>();

            services.AddTransient<IOrderLoadPort, OrderRepository>();
            services.AddTransient<IOrderSavePort, OrderRepository>();

            // Line listing resolves to OrderRepository, the same class that backs the order load
            // and save ports.
            services.AddTransient<ILineListingPort, OrderRepository>();

            // The Line use case's bulk port is a separate interface on the same adapter.
            services.AddTransient<IRealTimeDbSavePort, LineFirestoreRepository>();
            services.AddTransient<IRealTimeDbBulkUpdatePort, LineFirestoreRepository>();

            // The namespace prefix is required because, inside the QuariLio namespace, an
            // unqualified LineLocker would bind to the QuariLio.LineLocker namespace instead of
            // this class.
            services.AddTransient<ILineLockerPort, DistributedCache.LineLocker>();

            // SendGridMailer is the only registration for IEmailMessageSender, so anything
            // resolving that interface gets it.
            services.AddTransient<IEmailMessageSender, SendGridMailer>();
            // UserMessageSenderAdapter backs both the user and the client transactional email
            // ports, while client order emails resolve to OrderMessageSenderAdapter.
            services.AddTransient<ISendUserTransactionalEmailPort, UserMessageSenderAdapter>();
            services.AddTransient<IClientOrderTransactionalEmailPort, OrderMessageSenderAdapter>();
            services.AddTransient<IClientTransactionalEmailPort, UserMessageSenderAdapter>();

            services.AddTransient<IDoctorWorkplaceInvitationSavePort, DoctorWorkplaceInvitationRepository>();
            services.AddTransient<IDoctorWorkplaceInvitationLoadPort, DoctorWorkplaceInvitationRepository>();
            services.AddTransient<IDoctorTransactionalEmailPort, DoctorMessageSenderAdapter>();

            // Schedule entries are saved and listed through one repository class, with each port
            // again getting its own transient instance.
            services.AddTransient<IScheduleEntrySavePort, DoctorScheduleEntryRepository>();
            services.AddTransient<IScheduleEntryListingPort, DoctorScheduleEntryRepository>();
        }
    }
}
