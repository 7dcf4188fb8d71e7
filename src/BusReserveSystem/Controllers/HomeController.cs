/*
 * Public pages for the home listing, login and logout, member registration, a CNIC check and a
 * JSON fare search, all backed by the injected IHome service. Login stores Session["login"] and
 * Session["name"]. logout resets only the login flag. Each form action ends with a redirect to
 * Home.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BusReserveSystem.Models;

namespace BusReserveSystem.Controllers
{
    public class HomeController : Controller
    {

        IHome h;

        public HomeController(IHome home)
        {
            this.h = home;
        }
    
        public ActionResult Home()
        {
            return View(h.getAll());
        }


        public ActionResult view()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Login()
        {
            if (ModelState.IsValid)
            {
                String cnic = Request["cnic"];
                String password = Request["pwd"];

              
                // A non-empty list means the CNIC and password matched, and only the first
                // member's name is kept. On no match nothing is stored and the user simply lands
                // on Home again.
                List<Member> mem = h.login(cnic, password);
                if (mem.Count != 0)
                {
                    Session["login"] = "true";
                    Session["name"] = mem.ElementAt(0).Name;

                }
               
            }
            return RedirectToAction("Home", "Home");
        }

        public ActionResult logout()
        {
            Session["login"] = null;
            return RedirectToAction("Home", "Home");

        }

        public ActionResult addMember()
        {
            Member M = new Member();
            M.Name = Request["name"];
            M.CNIC = Request["cnic"];
            M.Email = Request["email"];
            // The password goes through Member.HashPassword before storage rather than being kept
            // as typed.
            M.Password = Member.HashPassword(Request["pwd"]);
            h.addMember(M);
            return RedirectToAction("Home", "Home");
        }


        /// <summary>
        /// Inverts h.Check for the client: JSON false when the service reports true, JSON true
        /// otherwise.
        /// </summary>
        public ActionResult Check(string CNIC)
        {
            bool check = h.Check(CNIC);
            if (check == true)
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }

        }

        [HttpGet]
        public ActionResult search_Bus(string Dest,string Source)
        {
            // Same contract as the admin search: a list of fares when any match, else the literal
            // false.
            List<StandardFare> list = h.searchBus(Dest,Source);
            if(list.Count>=1)
            {
                return Json(list, JsonRequestBehavior.AllowGet);
            }
            else
            {
                return Json(false, JsonRequestBehavior.AllowGet);
            }
        }

        [HttpGet]
        public ActionResult about()
        {
            return View();
        }
         [HttpGet]
        public ActionResult contact()
        {
            return View();
        }
    }
}
