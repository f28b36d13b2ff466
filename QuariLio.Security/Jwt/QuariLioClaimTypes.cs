/*
 * Names of the custom claim types that the token builders write and ClaimsExtensions reads back.
 */
namespace QuariLio.Security.Jwt;

public static class QuariLioClaimTypes
{
    public static string DoctorClaim => "DoctorId";
    public static string ClientClaim => "ClientId";
    public static string WorkplaceClaim => "WorkplaceId";
    public static string AccountTypeClaim => "AccountType";
}
