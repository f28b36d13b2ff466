/*
 * A workplace and its address: street, house number, city and ZIP.
 */
using System;

namespace QuariLio.Domain
{
    public class Workplace
    {
        public Guid Id { get; set; }
		public string Street { get; set; }
		public string HouseNr { get; set; }
		public string City { get; set; }
		public string ZIP { get; set; }
        
        public Workplace()
        {
        }

        /// <summary>
        /// Sets the identifier at creation; Id also has a public setter.
        /// </summary>
        public Workplace(Guid id)
        {
            Id = id;
        }
    }
}
