/*
 * Exposes the ApplicationUser that the running code acts on behalf of.
 */
namespace QuariLio.Context
{
    public interface IApplicationContext
    {
        ApplicationUser CurrentUser { get; }
    }
}
