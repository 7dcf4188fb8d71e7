/*
 * Looks up buses and fares, and turns a reservation into saved tickets; the interfaces below
 * define the bus, home, status and ticket service contracts. Each method opens its own
 * Database1Entities7 context and disposes it before returning, so calls share no context. saveIt
 * finds the bus by id, switches to the same-named bus on the reservation's time slot, prices and
 * saves the reservation, then adds one ticket per requested seat.
 */
using System.Collections.Generic;
using System.Linq;

namespace BusReserveSystem.Models
{

    public class TicketService : ITicket
    {

        public Bus getBusById(int id)
        {
            Bus b = null;
            using (Database1Entities7 d = new Database1Entities7())
            {

                // First throws when no bus has this id.
                b = d.Buses.First(x => x.Id == id);
            }
            return b;

        }

        public List<Bus> getBusByName(string n)
        {
            List<Bus> b = null;
            using (Database1Entities7 d = new Database1Entities7())
            {

                // An unmatched name yields an empty list.
                b = d.Buses.Where(x => x.Name == n).ToList();
            }
            return b;

        }
        public Bus getBusByNameAndTimeSlot(string n, string t)
        {
            using (Database1Entities7 d = new Database1Entities7())
            {
                // Reservations are loaded eagerly, so the returned bus carries them after the
                // context closes.
                return d.Buses.Include("Reservations").Where(x => x.Name == n && x.TimeSlots == t).First();

            }
        }


        public StandardFare getFareBySourceAndDestination(string s, string d)
        {
            using (Database1Entities7 db = new Database1Entities7())
            {
                // Either direction matches, so a fare stored as A to B also answers a B to A
                // query.
                return db.StandardFares.Where(x => (x.Destination == s && x.Source == d) || (x.Destination == d && x.Source == s)).First();
            }

        }

        /// <summary>
        /// obj supplies every reservation field except the ticket count, which comes from r; id
        /// picks the starting bus.
        /// </summary>
        public List<Ticket> saveIt(Reservation obj, int id, Reservation r)
        {

            List<Ticket> ts = new List<Ticket>();
            Reservation sav = new Reservation
            {
                Id = obj.Id,
                Date = obj.Date,
                TimeSlot = obj.TimeSlot,
                Total_Bill = obj.Total_Bill,
                BusId = obj.BusId,
                Source = obj.Source,
                Destination = obj.Destination,
                CNIC = obj.CNIC,
                Total_Tickets = r.Total_Tickets,



            };

            using (Database1Entities7 ctx = new Database1Entities7())
            {
                Bus b = ctx.Buses.First(x => x.Id == id);

                // Pricing uses the bus with the same name on the reservation's time slot, which
                // may differ from the bus with this id.
                Bus bs = ctx.Buses.Where(x => x.Name == b.Name && x.TimeSlots == sav.TimeSlot).First();

                // Adds the bus percentage, then multiplies by seats: a bill of 1000 at 10 percent
                // gives 1100, and 3 tickets give 3300.
                sav.Total_Bill = sav.Total_Bill + ((((double?)(bs.Percentage)) / 100) * sav.Total_Bill);

                sav.Total_Bill = sav.Total_Bill * sav.Total_Tickets;
              
                ctx.Reservations.Add(sav);
               
                // Saving here, before the loop, means sav.Id holds the stored row's key when
                // tickets copy it into ReservationId.
                ctx.SaveChanges();
                bs.Reservations.Add(sav);
                sav.Bus = bs;
             



                // A null or zero ticket count creates no tickets.
                for (int i = 1; i <= sav.Total_Tickets; i++)
                {


                    Ticket t = new Ticket();
                    t.BusId = id;
                    t.Date = sav.Date;
                    t.TimeSlot = sav.TimeSlot;
                    t.ReservationId = sav.Id;
                    t.Source = sav.Source;
                    t.Destination = sav.Destination;
                    sav.Tickets.Add(t);
                    t.Reservation = sav;
                    bs.Tickets.Add(t);
                    t.Bus = bs;
                    ts.Add(t);
                    ctx.Tickets.Add(t);
                    // Each ticket is saved on its own pass through the loop.
                    ctx.SaveChanges();

                }
             
            }
            return ts;



        }
    }

    public interface IBus
    {

        List<Bus> getAll();
        void add(Bus b);
        bool remove(Bus b);
        bool update(Bus b);
        List<StandardFare> searchBus(string Dest, string source);



    }

    public interface IHome
    {

        List<StandardFare> getAll();
        List<Member> login(string cnic, string pwd);
        void addMember(Member m);
        bool Check(string CNIC);
        List<StandardFare> searchBus(string Dest, string source);

    }

    public interface IStatus
    {



        Reservation findReservationById(int id);
        List<Reservation> findReservationByCNIC(string cnic);
        List<Member> findMembers(string cnic, string pwd);

    }

    /// <summary>
    /// TicketService implements this contract.
    /// </summary>
    public interface ITicket
    {
        Bus getBusById(int id);
        List<Bus> getBusByName(string n);
        Bus getBusByNameAndTimeSlot(string n, string t);
        StandardFare getFareBySourceAndDestination(string s, string d);
        List<Ticket> saveIt(Reservation obj, int id, Reservation r);

    }
}
