/*
 * Extends the detail model with the client's birth number as text, plus the display name and note
 * taken from a workplace order.
 */
using QuariLio.Domain;

namespace QuariLio.UseCase.Order.Model
{
    /// <summary>
    /// An order as the workplace sees it in its line.
    /// </summary>
    public class OrderListingModel : OrderDetailModel
    {
        public string BirthNumber { get; set; }
        public string DisplayName { get; set; }
        public string Note { get; set; }

        public static OrderListingModel FromWorkplaceOrder(WorkplaceOrder order)
        {
            // A null birth number stays null instead of becoming text.
            var model = FromDomain<OrderListingModel>(order);
            model.BirthNumber = order.BirthNumber?.ToString();
            model.DisplayName = order.DisplayName;
            model.Note = order.Note;
            return model;
        }
    }
}
