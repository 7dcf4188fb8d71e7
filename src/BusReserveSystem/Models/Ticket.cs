/*
 * A single ticket within a reservation, copying its bus, date, slot and route, with nullable keys
 * backing the virtual Bus and Reservation links.
 */
namespace BusReserveSystem.Models
{
    using System;
    
    public partial class Ticket
    {
        public int Id { get; set; }
        public Nullable<int> BusId { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public string TimeSlot { get; set; }
        public Nullable<int> ReservationId { get; set; }
        public string Source { get; set; }
        public string Destination { get; set; }
    
        public virtual Bus Bus { get; set; }
        public virtual Reservation Reservation { get; set; }
    }
}
