using System.Web;

namespace BusReserveSystem.Models
{
    public class Member
    {
        public int Id { get; set; }
        public string CNIC { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string Love { get; set; }
        public string Name { get; set; }
    }
}
