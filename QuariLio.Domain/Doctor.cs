/*
 * A doctor bound to exactly one account, with first and last name joined by a space into FullName.
 */
using System;

namespace QuariLio.Domain
{
    public class Doctor : IEquatable<Doctor>
    {
        public Guid Id { get; }
        public Guid AccountId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string FullName => FirstName + " " + LastName;
        
        public Doctor()
        {
        }
        public Doctor(Guid id)
        {
            Id = id;
        }
        
        
        /// <summary>
        /// Equal only when Id and both names match; the name comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        public bool Equals(Doctor other)
       {
          if (other is null)
          {
             return false;
          }

          return Id.Equals(other.Id) && 
                 FirstName.Equals(other.FirstName) && 
                 LastName.Equals(other.LastName);
       }
        
    }
}
