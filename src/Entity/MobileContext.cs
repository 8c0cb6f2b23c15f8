using BraveNix.Models;
using System.Data.Entity;

namespace BraveNix.Entity
{
    /// <summary>
    /// The app's own database (users and connection rows), reached through FConnection. The tables
    /// come from App_Data/Tablolar.sql: the context neither creates nor migrates them.
    /// </summary>
    public class MobileContext : DbContext
    {
        static MobileContext()
        {
            Database.SetInitializer<MobileContext>(null);
        }

        public MobileContext() : base("name=FConnection")
        {
        }

        public DbSet<mdlUser> User { get; set; }
        public DbSet<mdlMikro> Mikro { get; set; }
        public DbSet<mdlFastSell> FastSell { get; set; }
        public DbSet<mdlFastRest> FastRest { get; set; }
    }
}
