/*
 * A client identified by birth number, optionally tied to an account, with first and last name
 * joined by a space into FullName.
 */
using System;
using QuariLio.Common;

namespace QuariLio.Domain
{
    public class Client : IEquatable<Client>
    {
       public Guid Id { get; }
       public Guid? AccountId { get; set; }
       public string FirstName { get; set; }
       public string LastName { get; set; }
       public string FullName => FirstName + " " + LastName;
       public BirthNumber BirthNumber { get; set; }
       
       public Client(){}
       public Client(Guid id)
       {
          Id = id;
       }

       /// <summary>
       /// Equality ignores Id and names: two clients are equal when their birth numbers are equal.
       /// </summary>
       public bool Equals(Client other)
       {
          if (other == null) return false;

          return BirthNumber.Equals(other.BirthNumber);
       }
    }
}
