/*
 * Code-first context on the DefaultConnection connection string, mapping accounts and stations.
 */
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using WebApplication2.Models;

namespace WebApplication2.Models
{
    public class DbConnection
    {
    }

    public class DefaultDBContext : DbContext
    {
        
       public DefaultDBContext() : base("DefaultConnection")
       {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without pluralization, each table takes its entity's class name: DALEL_ACCOUNT maps
            // to table DALEL_ACCOUNT, and the ASSETstation set maps to table ASSET_station.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }
        public DbSet<DALEL_ACCOUNT> DALEL_ACCOUNT { get; set; }
        public DbSet<ASSET_station> ASSETstation { get; set; }
    }
}
