/*
 * Looks up reservations and members for status checks. Only findReservationById leaves its context
 * open, and the other two dispose theirs before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace BusReserveSystem.Models
{
    public class StatusService:IStatus
    {

        public Reservation findReservationById(Int32 id)
        {
            Reservation R = null;
            // This context is not disposed, so the returned reservation stays tracked and can
            // still lazy-load Bus and Tickets.
            var _context = new Database1Entities7();
            // First throws when no reservation has this id.
            R=_context.Reservations.First(x => x.Id==id);
            return R;
        }
        public List<Member> findMembers(string cnic, string pwd)
        {
            List<Member> MemList = null;
            using (var _context = new Database1Entities7())
            {
                MemList = _context.Members.Where(x => x.CNIC == cnic).ToList().Where(x => x.HasPassword(pwd)).ToList();
            }
            return MemList;
        }        
        public List<Reservation> findReservationByCNIC(String cnic)
        {
            List<Reservation> Rlist = null;
            using (var _context = new Database1Entities7())
            {
               // Include loads Tickets now, because lazy loading would fail after the context is
               // disposed.
               Rlist = _context.Reservations.Include("Tickets").Where(x => x.CNIC == cnic).ToList();
            }
            return Rlist;
        }
        
    }
}
