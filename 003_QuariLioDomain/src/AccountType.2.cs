namespace QuariLio.Domain
{
    public enum AccountType
    {
        /// <summary>
        /// As the first member, this is the default value for an uninitialised account type.
        /// </summary>
        Unknown,
        User,
        Computer,
        Kiosk
    }
}
