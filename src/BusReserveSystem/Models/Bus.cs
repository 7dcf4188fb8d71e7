/*
 * Bus record with required name, percentage, time slots and seat count, plus image path,
 * description and rent. It has collections of its reservations and tickets.
 */
namespace BusReserveSystem.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;

    public class Bus
    {
        /// <summary>
        /// Both collections start empty, so a new Bus can be enumerated or added to without a null
        /// check.
        /// </summary>
        public Bus()
        {
            this.Reservations = new HashSet<Reservation>();
            this.Tickets = new HashSet<Ticket>();
        }
    
        public int Id { get; set; }

        [Required(ErrorMessage = "Field shouldn't be empty", AllowEmptyStrings = false)]
        public string Name { get; set; }

        /// <summary>
        /// On a nullable int, Required fails validation only when the value is null;
        /// AllowEmptyStrings affects strings alone.
        /// </summary>
        [Required(ErrorMessage = "Field shouldn't be empty", AllowEmptyStrings = false)]
        public Nullable<int> Percentage { get; set; }

        [Required(ErrorMessage = "Field shouldn't be empty", AllowEmptyStrings = false)]
        public string TimeSlots { get; set; }

        [Required(ErrorMessage = "Field shouldn't be empty", AllowEmptyStrings = false)]
        public Nullable<int> Seats { get; set; }
        public string SourcePath { get; set; }
        public string Description { get; set; }
        public string Rent { get; set; }
    
        /// <summary>
        /// TicketController.reserve2 walks this collection to count seats already booked.
        /// </summary>
        public virtual ICollection<Reservation> Reservations { get; set; }
        public virtual ICollection<Ticket> Tickets { get; set; }
    }
}
