/*
 * A booking of a bus on a date and time slot for a route and a CNIC, owning its Tickets.
 */
namespace BusReserveSystem.Models
{
    using System;
    using System.Collections.Generic;
    
    public partial class Reservation
    {
        public Reservation()
        {
            // Starting with an empty set lets tickets be added to a new reservation without a null
            // check.
            this.Tickets = new HashSet<Ticket>();
        }

        public int Id { get; set; }

        /// <summary>
        /// Required makes a null Date invalid during validation, even though the property type
        /// allows null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="Field shouldn't be empty",AllowEmptyStrings=false)]
        public Nullable<System.DateTime> Date { get; set; }
        /// <summary>
        /// AllowEmptyStrings=false rejects an empty string as well as null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="Field shouldn't be empty",AllowEmptyStrings=false)]
        public string TimeSlot { get; set; }
        public Nullable<int> BusId { get; set; }
        public Nullable<int> Total_Tickets { get; set; }
        public Nullable<double> Total_Bill { get; set; }
        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="Field shouldn't be empty",AllowEmptyStrings=false)]
        public string Source { get; set; }

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="Field shouldn't be empty",AllowEmptyStrings=false)]
        public string Destination { get; set; }

        [System.ComponentModel.DataAnnotations.Required(ErrorMessage="Field shouldn't be empty",AllowEmptyStrings=false)]
        public string CNIC { get; set; }
    
        /// <summary>
        /// Virtual navigation properties let Entity Framework load Bus and Tickets lazily while the
        /// context is alive.
        /// </summary>
        public virtual Bus Bus { get; set; }
        public virtual ICollection<Ticket> Tickets { get; set; }
    }
}
