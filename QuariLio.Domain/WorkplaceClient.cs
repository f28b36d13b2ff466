/*
 * A workplace's own record of a client: the client link, name and birth number as held there, a
 * free-text note and a registered flag.
 */
using System;
using QuariLio.Common;

namespace QuariLio.Domain
{
    public class WorkplaceClient
    {
        public Guid Id { get; set; }
        public Guid WorkplaceId { get; set; }
        public Guid ClientId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public BirthNumber BirthNumber { get; set; }
        public string Note { get; set; }
        public bool IsRegistered { get; set; }
    }
}
