/*
 * Keeps orders mirrored as Firestore documents, one per order, grouped by workplace and request
 * day. Add converts an order to OrderModel and writes it at its path. UpdateAsync reads that
 * document first, deletes it once the order is finished or cancelled, and otherwise overwrites it.
 * The bulk update runs UpdateAsync for every order at once.
 */
using System.Threading.Tasks;
using Google.Cloud.Firestore;
using Microsoft.Extensions.Configuration;
using System;
using System.Linq;
using QuariLio.Domain;
using QuariLio.UseCase.Line.Port;
using QuariLio.UseCase.Order.Port.Out;

namespace QuariLio.RealTimeDb.Firestore
{
    public class LineFirestoreRepository : IRealTimeDbSavePort, IRealTimeDbBulkUpdatePort
    {
        private readonly FirestoreDb _db;

        public LineFirestoreRepository(IConfiguration config)
        {
            _db = FirestoreDb.Create(config["FIRESTORE_PROJECT_NAME"]);
        }

        public async Task Add(Order o)
        {
            OrderModel model = (OrderModel)o;
            await _db.Document(model.DocumentPath).SetAsync(model);
        }

        public Task UpdateAsync(Order order)
        {
            // Waits synchronously for the read. The path comes from BuildDocumentPath, as in Add,
            // so both address the same document.
            DocumentSnapshot snapshot = _db.Document(OrderModel.BuildDocumentPath(order)).GetSnapshotAsync().Result;
            if (snapshot == null) return Task.CompletedTask;

            // Finished or cancelled orders leave the collection instead of being stored.
            if (order.TimeFinished != null || order.TimeCancelled != null) return snapshot.Reference.DeleteAsync();

            return snapshot.Reference.SetAsync((OrderModel)order);
        }

        public Task UpdateBulkAsync(params Order[] orders) =>
            Task.WhenAll(orders.Select(UpdateAsync).ToList());
    }

    [FirestoreData]
    public class OrderModel
    {
        [FirestoreProperty]
        public int Index { get; set; }

        [FirestoreProperty]
        public DateTime TimeEstimated { get; set; }

        [FirestoreProperty]
        public DateTime? TimeEntered { get; set; }

        /// <summary>
        /// Has no FirestoreProperty, so it only tells Add where to write and is not stored.
        /// </summary>
        public string DocumentPath { get; private set; }

        public static string BuildDocumentPath(Order o) =>
            $"line/{o.WorkplaceId}/{o.TimeRequested:yyyy-MM-dd}/{o.Id}";

        public static explicit operator OrderModel(Order o)
        {
            OrderModel model = new OrderModel
            {
                Index = o.Index, TimeEstimated = new DateTime(o.TimeEstimated.Ticks, DateTimeKind.Utc),
                DocumentPath = OrderModel.BuildDocumentPath(o), TimeEntered = null
            };

            if (o.TimeEntered.HasValue)
                model.TimeEntered = new DateTime(o.TimeEntered.Value.Ticks, DateTimeKind.Utc);

            return model;
        }
    }
}
