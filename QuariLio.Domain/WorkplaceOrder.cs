/*
 * An Order extended with a display name and a free-text note.
 */
namespace QuariLio.Domain
{
    public class WorkplaceOrder : Order
    {
        public string DisplayName { get; set; }
        public string Note { get; set; }
    }
}
