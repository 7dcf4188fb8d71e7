/*
 * A fare for a source and destination route, where a null Price means no price is set.
 */
using System;
using System.Web;

namespace BusReserveSystem.Models
{
    public class StandardFare
    {
		public int Id { get; set; }
		public string Source { get; set; }
		public string Destination { get; set; }
		public Double? Price { get; set; }
	}
}
