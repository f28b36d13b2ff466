namespace QuariLio.Domain
{
    /// <summary>
    /// Which kind of login an account is; user accounts always report User.
    /// </summary>
    public enum AccountType
    {
        User,
        Admin,
        Workplace
    }
}
