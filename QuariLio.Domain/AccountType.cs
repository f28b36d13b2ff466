/*
 * Kinds of account; Unknown comes first, so it is the default value.
 */
namespace QuariLio.Domain
{
    public enum AccountType
    {
        Unknown,
        User,
        Admin,
        Workplace,
        Computer,
        Kiosk
    }
}
