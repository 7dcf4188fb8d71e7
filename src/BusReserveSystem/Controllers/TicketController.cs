/*
 * Runs a booking in steps that share Session state. reserve stores the chosen bus id in
 * Session["Bid"] and lists same-name buses as time options. reserve2 finds the bus for the picked
 * slot, computes free seats and the fare, and stores the reservation in Session["rsrv"]. save
 * passes both to ITicket.saveIt, so the steps must run in this order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BusReserveSystem.Models;

namespace BusReserveSystem.Controllers
{
    public class TicketController : Controller
    {
        // GET: /Ticket/
        ITicket t;

        public TicketController(ITicket ticket)
        {
            this.t = ticket;
        }

        public ActionResult cancel()
        {
            return View();
        }


        public ActionResult reserve(int id)
        {
            // Read back by reserve2 and save instead of being taken from the posted form.
            Session["Bid"] = id;
            Bus bus = t.getBusById(id);
            ViewBag.bus = bus;
            // Buses sharing this name are offered as the alternative time slots.
            List<Bus> time = t.getBusByName(bus.Name);
            ViewBag.time = time;
            return View();
        }



        // posted view for working out the fare and the seats still free for a reservation
        [HttpPost]
        public ActionResult reserve2(Reservation r)
        {
            int id = int.Parse(Session["Bid"].ToString());
            Bus b = t.getBusById(id);
            // The bus actually booked is the one with the same name at the chosen slot, whose Id
            // can differ from the one in Session.
            Bus bs = t.getBusByNameAndTimeSlot(b.Name, r.TimeSlot);
            ViewBag.bs = bs;
            r.BusId = bs.Id;
            int? total_Ticket = 0;
            // Sums tickets already booked on that bus for the same source, destination, date and
            // slot; the total is nullable, and one null Total_Tickets makes it null.
            foreach (Reservation res in bs.Reservations)
            {
                if (res.Source == r.Source)
                {
                    if (res.Destination == r.Destination)
                    {
                        if (res.Date == r.Date)
                        {
                            if (res.TimeSlot == r.TimeSlot)
                            {
                                total_Ticket = total_Ticket + res.Total_Tickets;
                            }
                        }
                    }
                }
            }

            StandardFare fare =  t.getFareBySourceAndDestination(r.Source, r.Destination);
            r.Total_Bill = fare.Price;
            // Seats left, e.g. 40 seats with 12 booked gives 28; here Total_Tickets holds free
            // seats, and Total_Bill is the route's standard price.
            r.Total_Tickets = bs.Seats - total_Ticket;
            Session["rsrv"] = r;
            return View(r);
        }


        [HttpPost]

        public ActionResult save(Reservation  r)
        {
            // The reservation built in reserve2 and the one posted now are both passed on, with
            // the bus id from the reserve step.
            Reservation rsrv = (Reservation)Session["rsrv"];
            int id=int.Parse(Session["Bid"].ToString());
            return View(t.saveIt(rsrv,id,r));
        }


    }
}
