/*
 * Drives the running site over HTTP through one shared Site fixture and checks fragments of the
 * returned HTML. Each test makes its own client, so cookies and any login or reservation state
 * stay separate between tests. All tests in the class share one database, which the fixture
 * creates fresh. To keep them from clashing, tests use GUID CNICs, distinct bus names and
 * different trip dates. Several checks expect rows that no test here adds, such as the
 * Lahore–Karachi fare of 3500, the Multan–Lahore row and bus 1. Site.Post answers the final path,
 * a newline, then the body, which is why StartsWith checks which page a form redirected to.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class JobTests : IClassFixture<Site>
    {
        private readonly Site site;

        public JobTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void PlainPagesAreServedWithTheLayout()
        {
            var client = site.Client();
            // Each entry is "path|expected fragment", split on the bar below.
            foreach (var page in new[]
            {
                "/Home/about|<h2>About", "/Home/contact|<h2>Contact", "/Home/view|<h2>View", "/Ticket/cancel|<h2>Cancel",
                "/Admin/index|href=\"/Admin/blank\"", "/Admin/Invalid|did not match", "/Admin/blank|action=\"/Admin/addBus\"",
                "/Admin/blank|action=\"/Admin/updateBus\"",
                "/Status/ticket|action=\"/Status/ShowTicketStatus\"", "/Status/customer|action=\"/Status/ShowCustomerStatus\""
            })
            {
                var html = Site.Get(client, page.Split('|')[0]);
                Assert.Contains(page.Split('|')[1], html);
                // Every page must also carry the layout's link to /Status/customer, which shows it
                // was rendered inside the shared layout.
                Assert.Contains("href=\"/Status/customer\"", html);
            }
        }

        [Fact]
        public void FareSearchAnswersTheMatchingFaresOrFalse()
        {
            var client = site.Client();
            Assert.Contains("\"Destination\":\"Karachi\",\"Price\":3500", Site.Get(client, "/Home/search_Bus?Source=Lahore&Dest=Karachi"));
            // The reversed route Karachi to Lahore has no fare, so the Admin search answers the
            // literal false instead of JSON.
            Assert.Equal("false", Site.Get(client, "/Admin/search_Bus?Source=Karachi&Dest=Lahore"));
        }

        [Fact]
        public void SignUpTakesACnicOnce()
        {
            var client = site.Client();
            // Format "N" gives 32 hex digits without hyphens, so the CNIC is unique across tests
            // and runs.
            var cnic = Guid.NewGuid().ToString("N");
            Assert.Equal("false", Site.Get(client, "/Home/Check?CNIC=" + cnic));
            SignUp(client, "Ayesha", cnic, "first");
            // The password text must not appear verbatim anywhere in the database file.
            Assert.DoesNotContain("first", File.ReadAllText(Site.Database));
            Assert.Equal("true", Site.Get(client, "/Home/Check?CNIC=" + cnic));
            // A second sign-up with a taken CNIC must not replace the first account, so logging in
            // with the second password must fail.
            SignUp(client, "Other", cnic, "second");
            Assert.DoesNotContain("Welcome", Site.Post(client, "/Home/Login", "cnic", cnic, "pwd", "second"));
        }

        [Fact]
        public void HomePageListsTheFaresAndGreetsAfterARightPasswordUntilLogOut()
        {
            var client = site.Client();
            var cnic = SignUp(client, "Bilal", Guid.NewGuid().ToString("N"), "pass");
            Assert.DoesNotContain("Welcome", Site.Post(client, "/Home/Login", "cnic", cnic, "pwd", "wrong"));
            var home = Site.Post(client, "/Home/Login", "cnic", cnic, "pwd", "pass");
            Assert.Contains("Welcome, Bilal.", home);
            Assert.Contains("<td>Multan</td><td>Lahore</td><td>900</td>", home);
            // After logout, the page must no longer carry the greeting.
            Assert.DoesNotContain("Welcome", Site.Get(client, "/Home/logout"));
        }

        [Fact]
        public void AddedBusIsListedAndAHiddenOneIsNot()
        {
            var client = site.Client();
            var shown = AddBus(client, "Kohat Express", "Sleeper");
            // A bus whose description is the text "null" must be left out of the list.
            AddBus(client, "Ghost Line", "null");
            var list = Site.Get(client, "/Bus/bus");
            // Searching from this bus's own heading keeps the checks on its entry and the ones
            // after it, not on buses listed earlier.
            Assert.Contains("Time slot 07:00, 30 seats, rent 800. Sleeper", list.Substring(list.IndexOf(shown)));
            // Post uploads the bytes of 123.jpg under the name bus.jpg, so the entry must not
            // refer to the shipped file name.
            Assert.DoesNotContain("123.jpg", list.Substring(list.IndexOf(shown)));
            Assert.Contains("<h3>Daewoo</h3>", list);
            Assert.DoesNotContain("Ghost Line", list);
        }

        [Fact]
        public void UpdateBusChangesItAndAnUnchangedOneIsInvalid()
        {
            var client = site.Client();
            var id = BusId(client, AddBus(client, "Swat Coach", "Day"));
            string[] fields = { "Id", id, "name", "Swat Coach", "slot", "09:15", "seat", "30", "desc", "Day", "rent", "800" };
            // The first post changes the slot from 07:00 to 09:15 and redirects to /Admin/blank.
            // Repeating the identical fields changes nothing and redirects to /Admin/Invalid.
            Assert.StartsWith("/Admin/blank\n", Site.Post(client, "/Admin/updateBus", fields));
            Assert.Contains("Time slot 09:15", Site.Get(client, "/Bus/bus"));
            Assert.StartsWith("/Admin/Invalid\n", Site.Post(client, "/Admin/updateBus", fields));
        }

        [Fact]
        public void RemoveBusTakesOnlyMatchingDetails()
        {
            var client = site.Client();
            var id = BusId(client, AddBus(client, "Chitral Link", "Hill"));
            // An empty TimeSlots is rejected with a validation message whose apostrophe arrives
            // HTML-encoded as &#39;.
            Assert.Contains("Field shouldn&#39;t be empty", Site.Post(client, "/Admin/blank", "Id", id, "Name", "Chitral Link", "Percentage", "10", "TimeSlots", "", "Seats", "30"));
            // Seats 31 does not match the bus's 30, so nothing is removed; the next line checks
            // that the bus is still listed.
            Assert.StartsWith("/Admin/Invalid\n", Site.Post(client, "/Admin/blank", "Id", id, "Name", "Chitral Link", "Percentage", "10", "TimeSlots", "07:00", "Seats", "31"));
            Assert.Contains("Chitral Link", Site.Get(client, "/Bus/bus"));
            Assert.StartsWith("/Admin/blank\n", Site.Post(client, "/Admin/blank", "Id", id, "Name", "Chitral Link", "Percentage", "10", "TimeSlots", "07:00", "Seats", "30"));
            Assert.DoesNotContain("Chitral Link", Site.Get(client, "/Bus/bus"));
        }

        [Fact]
        public void ReservingFindsTheReversedFareAndTakesTheSeats()
        {
            var client = site.Client();
            var page = Site.Get(client, "/Ticket/reserve/1");
            Assert.Contains("<option>08:00</option>", page);
            Assert.Contains("<option>20:00</option>", page);
            // Islamabad to Lahore at 20:00 must give a fare of 1200 with 40 free seats. The CNIC
            // "x" is only a value to fill the form.
            Assert.Contains("fare <span id=\"fare\">1200</span>, <span id=\"free\">40</span> seats", Site.Post(client, "/Ticket/reserve2", Trip("2027-01-15", "x")));
            // Only Total_Tickets is posted, so the trip comes from this client's earlier reserve2.
            // Saving 3 tickets must list three numbered tickets.
            Assert.Equal(3, Regex.Matches(Site.Post(client, "/Ticket/save", "Total_Tickets", "3"), "ticket \\d+").Count);
            // On the same date and slot the free seats drop from 40 to 37, whatever CNIC is given.
            Assert.Contains("<span id=\"free\">37</span> seats", Site.Post(client, "/Ticket/reserve2", Trip("2027-01-15", "y")));
        }

        [Fact]
        public void StatusPagesShowTheReservationsAndTheBill()
        {
            var client = site.Client();
            var cnic = SignUp(client, "Sana", Guid.NewGuid().ToString("N"), "pass");
            Site.Get(client, "/Ticket/reserve/1");
            Site.Post(client, "/Ticket/reserve2", Trip("2027-02-01", cnic));
            // Takes the digits that follow reservation"> in the save page as the reservation id.
            var id = Regex.Match(Site.Post(client, "/Ticket/save", "Total_Tickets", "2"), "reservation\">(\\d+)").Groups[1].Value;
            // Expects a bill of 2880 for this two-ticket reservation.
            Assert.Contains("bill <span id=\"bill\">2880</span>", Site.Post(client, "/Status/ShowTicketStatus", "Id", id));
            Assert.Contains("Tickets in all: <span id=\"tickets\">2</span>", Site.Post(client, "/Status/ShowCustomerStatus", "cnic", cnic, "pwd", "pass"));
            // A wrong password sends the status form back to /Status/customer.
            Assert.StartsWith("/Status/customer\n", Site.Post(client, "/Status/ShowCustomerStatus", "cnic", cnic, "pwd", "wrong"));
        }

        private static string[] Trip(string date, string cnic)
        {
            // The date comes from the caller. ReservingFinds expects 40 free seats before its own
            // booking, so the bookings of other tests must fall on other dates.
            return new[] { "Date", date, "TimeSlot", "20:00", "Source", "Islamabad", "Destination", "Lahore", "CNIC", cnic };
        }

        private static string SignUp(HttpClient client, string name, string cnic, string password)
        {
            // The response is ignored and the CNIC is returned so that callers can chain the call.
            Site.Post(client, "/Home/addMember", "name", name, "cnic", cnic, "email", "m@example.com", "pwd", password);
            return cnic;
        }

        private static string AddBus(HttpClient client, string name, string description)
        {
            // Every bus gets percent 10, slot 07:00, 30 seats and rent 800, which is the text the
            // list checks expect. The returned heading is how the list prints the bus name.
            Assert.StartsWith("/Admin/blank\n", Site.Post(client, "/Admin/addBus", "name", name, "percent", "10", "slot", "07:00", "seat", "30", "desc", description, "rent", "800"));
            return "<h3>" + name + "</h3>";
        }

        private static string BusId(HttpClient client, string heading)
        {
            // A lazy match runs from the heading to the first reserve/N link after it, which gives
            // that bus's id. If nothing matches, the group value is an empty string.
            return Regex.Match(Site.Get(client, "/Bus/bus"), heading + "[\\s\\S]*?reserve/(\\d+)").Groups[1].Value;
        }
    }
}
