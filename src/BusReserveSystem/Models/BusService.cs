/*
 * Reads and writes buses and looks up route fares, with each method opening its own
 * Database1Entities7 context and disposing it before returning. Entities returned from here are
 * therefore no longer tracked. getAll, add and update go straight through the context, while
 * remove deletes only after checking that several fields match the stored row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using BusReserveSystem.Models;

namespace BusReserveSystem.Models
{
    public class BusService:IBus
    {
        public List<Bus> getAll()
        {
            using (var ctx = new Database1Entities7())
            {
                // This compares against the literal four-character text "null", not a database
                // null.
                return ctx.Buses.Where(x => x.Description != "null").ToList();

            }
        }
        public void add(Bus b)
        {
            using (var ctx = new Database1Entities7())
            {
                ctx.Buses.Add(b);
                ctx.SaveChanges();
            }
        }
        public Boolean update(Bus b)
        {
            using (var ctx = new Database1Entities7())
            {
                // First throws when no bus has this Id, whereas remove returns false in that case.
                Bus bus = ctx.Buses.First(x => x.Id == b.Id);

                bus.Name = b.Name;
                bus.Rent = b.Rent;
                bus.TimeSlots = b.TimeSlots;
                bus.Seats = b.Seats;
                bus.Description = b.Description;
                bus.SourcePath = b.SourcePath;
                // SaveChanges counts the entries it wrote, so if every copied value equals the
                // stored one, it writes nothing and update returns false even though the bus
                // exists.
                int j = ctx.SaveChanges();
                if (j >= 1)
                {
                    return true;
                }
                return false;
            }
        }
        public List<StandardFare> searchBus(string Dest, string source)
        {
            using (var ctx = new Database1Entities7())
            {
                return ctx.StandardFares.Where(x => (x.Destination == Dest && x.Source == source)).ToList();
            }
        }
        public Boolean remove(Bus b)
        {
            using (var ctx = new Database1Entities7())
            {
                Bus bus = ctx.Buses.FirstOrDefault(x => x.Id == b.Id);
        	if (bus == null) 	
                return false;
                else
                {
                    // Name, seats and time slots act as a confirmation, and on any mismatch
                    // nothing is deleted and the method returns false.
                    if (b.Name == bus.Name && b.Seats == bus.Seats && b.TimeSlots == bus.TimeSlots)
                    {
                        ctx.Buses.Remove(bus);
                        ctx.SaveChanges();
                        return true;
                    }
                }
                return false;
            }
        }
    }
}
