/*
 * Admin pages for adding, updating and removing buses, plus a JSON fare search, all through the
 * injected IBus service. addBus and updateBus read raw form fields and the first uploaded file.
 * They save that file as an image under ~/img and hand a filled Bus to the service. Success
 * redirects to blank and failure to Invalid. The blank view serves both as the GET landing page
 * and as the POST target for removal.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using BusReserveSystem.Models;

namespace BusReserveSystem.Controllers
{
    public class AdminController : Controller
    {
        
        /// <summary>
        /// Bus service supplied through the constructor; every data call in this controller goes
        /// through it.
        /// </summary>
        IBus b;

        public AdminController(IBus bus)
        {
            this.b = bus;
        }

        public ActionResult blank()
        {

            return View();
        }



        public ActionResult index()
        {
           
            return View();
        }

        public ActionResult addBus()
        {
            // The first uploaded file is taken as the bus image; indexing Files[0] throws if the
            // form posted no file.
            HttpPostedFileBase file= Request.Files[0];
            // A fresh GUID name gives each added bus its own image file, so uploads don't
            // overwrite one another.
            String image = Guid.NewGuid() + ".jpg";
            file.SaveAs(Server.MapPath("~/img/"+ image));
            Bus B = new Bus();
            B.Name = Request["name"];
            // int.Parse throws a FormatException when percent or seat is missing or non-numeric;
            // no model validation runs before these parses.
            B.Percentage = int.Parse(Request["percent"]);
            B.TimeSlots = Request["slot"];
            B.Seats = int.Parse(Request["seat"]);
            B.Description = Request["desc"];
            B.Rent = Request["rent"];
             // Relative URL kept for the views, going two levels up from the controller/action
             // path to reach /img.
             B.SourcePath = "../../img/" + image;
            b.add(B);
            return RedirectToAction("blank", "Admin");
            
        }



        /// <summary>
        /// The Bus is bound from the form and, if validation passes, the service is asked to remove
        /// it. A false result from remove redirects to Invalid; failed validation re-renders blank
        /// with the errors.
        /// </summary>
        [HttpPost]
        public ActionResult blank(Bus bz)
        {
           
            if (ModelState.IsValid)
            {
                bool check = b.remove(bz);
                if (check==true)
                {
                    return View("blank");
                }
                else 
                {
                    return RedirectToAction("Invalid", "Admin");
                }
            }
            return View();
        }

        [HttpPost]
        public ActionResult updateBus()
        {

            HttpPostedFileBase file = Request.Files[0];
            // The image is named after the bus Id, so a new upload replaces that bus's old file,
            // e.g. Id 7 writes ~/img/7.jpg.
            String image = Convert.ToInt32(Request["Id"]) + ".jpg";
            file.SaveAs(Server.MapPath("~/img/" + image));
            // Percentage is not set here, so the Bus passed to update carries null for it.
            Bus B = new Bus();
            B.Id = Convert.ToInt32(Request["Id"]);
            B.Name = Request["name"];
            B.TimeSlots = Request["slot"];
            B.Seats = int.Parse(Request["seat"]);
            B.Description = Request["desc"];
            B.Rent = Request["rent"];
            B.SourcePath = "../../img/" + image;
            bool check = b.update(B);
            if (check == true)
            {
                return RedirectToAction("blank", "Admin");
            }
            else
            {
                return RedirectToAction("Invalid", "Admin");
            }
        }

        [HttpGet]
        public ActionResult search_Bus(string Dest, string Source)
        {
            List<StandardFare> list = b.searchBus(Dest, Source);
            // Matching fares go back as a JSON list, or the literal false when none match, so the
            // client must test for a boolean before reading a list.
            if (list.Count >= 1)
            {
                return Json(list, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }


        public ActionResult Invalid()
        {
            return View();
        }
    }
}
