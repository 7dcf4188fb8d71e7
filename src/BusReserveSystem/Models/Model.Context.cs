/*
 * An Entity Framework context that reads its connection string named Database1Entities7 from
 * configuration and exposes one set for each entity table.
 */
namespace BusReserveSystem.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class Database1Entities7 : DbContext
    {
        public Database1Entities7()
            : base("name=Database1Entities7")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here refuses code-first model building, so the context relies on a
            // database-first model.
            throw new UnintentionalCodeFirstException();
        }
    
        public DbSet<Bus> Buses { get; set; }
        public DbSet<Member> Members { get; set; }
        public DbSet<Reservation> Reservations { get; set; }
        public DbSet<StandardFare> StandardFares { get; set; }
        public DbSet<Ticket> Tickets { get; set; }
    }
}
