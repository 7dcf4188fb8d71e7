/*
 * Lists all buses by passing the result of IBus.getAll straight to the bus view as its model.
 */
using System.Web;
using System.Web.Mvc;
using BusReserveSystem.Models;

namespace BusReserveSystem.Controllers
{
    public class BusController : Controller
    {

        IBus b;

        public BusController(IBus bus)
        {
            this.b = bus;
        }

        public ActionResult bus()
        {
            return View(b.getAll());
        }
    }
}
