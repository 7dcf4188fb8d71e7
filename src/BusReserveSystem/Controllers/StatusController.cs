/*
 * Lets a user look up a single reservation by id, or all reservations for a member after CNIC and
 * password are matched through IStatus. Customer status also totals tickets across those
 * reservations. It passes the name, CNIC and count to the view through ViewBag.
 */
using BusReserveSystem.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace BusReserveSystem.Controllers
{
    public class StatusController : Controller
    {
        // GET: /Status/


        IStatus s;

        public StatusController(IStatus status)
        {
            this.s = status;
        }

        public ActionResult customer()
        {
            return View();
        }

        public ActionResult ticket()
        {
            return View();
        }
     

        // Posted view for showing ticket status
        [HttpPost]
        public ActionResult ShowTicketStatus()
        {
            // int.Parse throws on a missing or non-numeric Id; the reservation found is passed
            // directly as the view model.
            int id = int.Parse(Request["Id"]);
            Reservation R = s.findReservationById(id);
            
            return View(R);
        }


        [HttpPost]
        public ActionResult ShowCustomerStatus()
        {
            List<Reservation> Reservations;
            List<Member> Members = null;
            String Cnic = Request["cnic"];
            String Password = Request["pwd"];
            int total_Ticket = 0;
            Members = s.findMembers(Cnic, Password);
            // No matching member sends the user back to the customer form instead of showing any
            // status.
            if (Members.Count == 0)
            {
                return RedirectToAction("customer", "Status");
            }
            else
            {
                Reservations = s.findReservationByCNIC(Cnic);
                // Counts ticket rows per reservation, e.g. reservations holding 2 and 3 tickets
                // give tkts = 5.
                foreach (Reservation res in Reservations)
                {
                    total_Ticket = total_Ticket+ res.Tickets.Count;
                }
            }
            // Reaching this line means a member matched, so ElementAt(0) exists and Reservations
            // was assigned.
            ViewBag.name = Members.ElementAt(0).Name;
            ViewBag.cnic = Cnic;
            ViewBag.tkts = total_Ticket;
            return View(Reservations);
        }


    }
}
