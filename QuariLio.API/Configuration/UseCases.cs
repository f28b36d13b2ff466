/*
 * Binds each inbound use case interface, plus the line adjuster and the line locker, to the
 * service class that implements it. ConfigureUseCases is an IServiceCollection extension, and
 * every service is transient except the line locker, which is a singleton. Where one class
 * implements several interfaces, each interface is registered on its own, so resolving two of them
 * yields two separate objects with no shared state.
 */
using QuariLio.LineLocker;
using QuariLio.LineLocker.Service;
using QuariLio.UseCase.Authentication;
using QuariLio.UseCase.Authentication.Service;
using QuariLio.UseCase.Client;
using QuariLio.UseCase.Client.Service;
using QuariLio.UseCase.ClientImport;
using QuariLio.UseCase.ClientImport.Service;
using QuariLio.UseCase.Doctor;
using QuariLio.UseCase.Doctor.Service;
using QuariLio.UseCase.DoctorSchedule;
using QuariLio.UseCase.DoctorSchedule.Service;
using QuariLio.UseCase.Line;
using QuariLio.UseCase.Line.Service;
using QuariLio.UseCase.Operation;
using QuariLio.UseCase.Operation.Service;
using QuariLio.UseCase.Order;
using QuariLio.UseCase.Order.Service;
using QuariLio.UseCase.PingPong;
using QuariLio.UseCase.PingPong.Service;
using QuariLio.UseCase.ServiceAccount;
using QuariLio.UseCase.ServiceAccount.Service;
using QuariLio.UseCase.UserAccount;
using QuariLio.UseCase.UserAccount.Service;
using QuariLio.UseCase.Workplace;
using QuariLio.UseCase.Workplace.Service;
using QuariLio.UseCase.WorkplaceClient;
using QuariLio.UseCase.WorkplaceClient.Service;
using Microsoft.Extensions.DependencyInjection;

namespace QuariLio.API.Configuration
{
    public static class UseCases
    {
        public static void ConfigureUseCases(this IServiceCollection services)
        {
            services.AddTransient<IAuthenticationUseCase, AuthenticationService>();
            // UserAccountService answers password reset, password change and general account calls
            // through three separate registrations.
            services.AddTransient<IResetPasswordUseCase, UserAccountService>();
            services.AddTransient<IChangePasswordUseCase, UserAccountService>();
            services.AddTransient<IUserAccountUseCase, UserAccountService>();
            services.AddTransient<IServiceAccountUseCase, ServiceAccountService>();
            services.AddTransient<IDoctorRegisterUseCase, DoctorRegisterService>();
            services.AddTransient<IDoctorListingUseCase, DoctorListingService>();
            services.AddTransient<IClientRegisterUseCase, ClientRegisterService>();
            services.AddTransient<IClientListingUseCase, ClientListingService>();
            services.AddTransient<IClientProfileUpdateUseCase, ClientProfileService>();
            // WorkplaceService covers both creating and listing workplaces.
            services.AddTransient<IWorkplaceCreateUseCase, WorkplaceService>();
            services.AddTransient<IWorkplaceListingUseCase, WorkplaceService>();
            // IWorkplacePermissionsService is not named as a use case, yet it is registered here
            // and any class in the container can ask for it.
            services.AddTransient<IWorkplacePermissionsService, WorkplacePermissionsService>();
            services.AddTransient<IWorkplaceClientListingUseCase, WorkplaceClientListingService>();
            services.AddTransient<IWorkplaceClientCreateUseCase, WorkplaceClientManagementService>();
            // Kiosk and web client flows use separate services under the same WorkplaceClient
            // namespace.
            services.AddTransient<IWorkplaceClientKioskUseCase, WorkplaceClientKioskService>();
            services.AddTransient<IWorkplaceClientWebUseCase, WorkplaceClientWebService>();
            services.AddTransient<IClientImportUseCase, ClientImportService>();
            // General operation listing goes to OperationListingService, while management listing
            // shares OperationManagementService with operation management.
            services.AddTransient<IOperationManageUseCase, OperationManagementService>();
            services.AddTransient<IOperationListingUseCase, OperationListingService>();
            services.AddTransient<IOperationManagementListingUseCase, OperationManagementService>();
            // Kiosk and web operation calls have their own services, matching the kiosk and web
            // split used for workplace clients above.
            services.AddTransient<IKioskOperationListingUseCase, KioskOperationService>();
            services.AddTransient<IWebOperationUseCase, WebOperationService>();
            services.AddTransient<IOrderListingUseCase, OrderListingService>();
            services.AddTransient<IOrderHistoryUseCase, OrderHistoryService>();
            // Ordering is split by caller: kiosk, doctor, Wpf and client orders each resolve to a
            // distinct service.
            services.AddTransient<IKioskOrderUseCase, KioskOrderService>();
            services.AddTransient<IDoctorOrderUseCase, DoctorOrderService>();
            services.AddTransient<IWpfOrderUseCase, WpfOrderService>();
            services.AddTransient<IClientOrderUseCase, ClientOrderService>();
            // ILineAdjuster has no UseCase suffix but is resolved from the container like the use
            // cases around it.
            services.AddTransient<ILineAdjuster, LineAdjuster>();
            services.AddTransient<ILineListingUseCase, LineListingService>();
            services.AddTransient<IPingPongUseCase, PingPongService>();
            // With singleton lifetime there is one LineLockerService for the whole application, so
            // any state it keeps is shared by all requests and threads. Any transient dependency
            // it takes in its constructor is also created once and held for that lifetime.
            services.AddSingleton<ILineLocker, LineLockerService>();
            services.AddTransient<IDoctorWorkplaceUseCase, DoctorWorkplaceService>();
            // Schedule creation, listing and updating each resolve to a separate service.
            services.AddTransient<ICreateScheduleEntryUseCase, CreateScheduleEntryService>();
            services.AddTransient<IDoctorScheduleListingUseCase, DoctorScheduleListingService>();
            services.AddTransient<IUpdateScheduleUseCase, UpdateScheduleService>();
        }
    }
}
