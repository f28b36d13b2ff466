/*
 * A bookable procedure with a code, title, standard time, the places it is offered and the
 * schedule categories it belongs to. Codes are normalized on assignment. Equality and hashing rest
 * on the normalized code alone, so index, title and the other fields don't affect equality.
 */
using System;
using System.ComponentModel.DataAnnotations;
using QuariLio.Common;

namespace QuariLio.Domain
{
    public class Operation : IEquatable<Operation>
    {
        private string _code;

        public Guid Id { get; set; }

        /// <summary>
        /// The pattern allows 1 to 15 ASCII letters and is checked against the normalized value the
        /// getter returns; the error message is in Czech.
        /// </summary>
        [Required]
        [RegularExpression("^[a-zA-Z]{1,15}$",
            ErrorMessage = "Kod musí mít 1-15 znaků a musí obsahovat pouze písmena.")]
        public string Code
        {
            get { return _code; }
            // Strips diacritics and spaces and upper-cases the code; null stays null through the
            // null-conditional chain.
            set
            {
                _code = value?
                    .RemoveDiacritics()
                    .RemoveSpaces()
                    .ToUpper();
            }
        }

        public int Index { get; set; }

        [Required] public string Title { get; set; }

        [Required] public int StandardTime { get; set; }

        public WebMode Web { get; set; }
        public KioskMode Kiosk { get; set; }
        public OperationCategory[] Categories { get; set; }
        public Guid? DoctorId { get; set; }
        public Guid? WorkplaceId { get; set; }

        /// <summary>
        /// Kiosk orders require a Kiosk mode above Hide, which means All; every other source
        /// accepts any Web mode except Hide.
        /// </summary>
        public bool IsValid(Order.Source source)
        {
            if (source == Order.Source.Kiosk)
            {
                return Kiosk > KioskMode.Hide;
            }

            return Web > WebMode.Hide;
        }

        /// <summary>
        /// A copy without its position, for comparing operations whatever their order.
        /// </summary>
        public Operation StripIndex()
        {
            // MemberwiseClone is shallow, so the copy shares the Categories array with the
            // original.
            var copy = (Operation)MemberwiseClone();
            copy.Index = 0;
            return copy;
        }

        /// <summary>
        /// Operations are the same procedure when their codes match.
        /// </summary>
        public bool Equals(Operation other) => other is not null && Code == other.Code;

        public override bool Equals(object obj) => Equals(obj as Operation);

        /// <summary>
        /// Hashes the same code that Equals compares, and returns 0 for a null code, keeping
        /// hashing consistent with equality.
        /// </summary>
        public override int GetHashCode() => Code?.GetHashCode() ?? 0;

        public enum KioskMode
        {
            [Display(Name = "nenabízet")] Hide = 0,
            [Display(Name = "nabízet vždy")] All = 1
        }

        public enum OperationCategory
        {
            [Display(Name = "červená")] Red = 0,
            [Display(Name = "zelená")] Green = 1,
            [Display(Name = "modrá")] Blue = 2
        }

        public enum WebMode
        {
            [Display(Name = "nenabízet")] Hide = 0,
            [Display(Name = "nabízet vždy")] All = 1,
            [Display(Name = "jen pro registrované")] OnlyRegistered = 2,
            [Display(Name = "zařadit vždy")] Force = 3,
            [Display(Name = "zavolejte")] Call = 4
        }

        /// <summary>
        /// Numbered like System.DayOfWeek with Sunday first, so values convert by cast.
        /// </summary>
        public enum WeekDay
        {
            [Display(Name = "neděle")] Sunday = 0,
            [Display(Name = "pondělí")] Monday = 1,
            [Display(Name = "úterý")] Tuesday = 2,
            [Display(Name = "středa")] Wednesday = 3,
            [Display(Name = "čtvrtek")] Thursday = 4,
            [Display(Name = "pátek")] Friday = 5,
            [Display(Name = "sobota")] Saturday = 6
        }
    }
}
