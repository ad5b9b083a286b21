/*
 * Database-first Entity Framework context for DALEL_ACCOUNT, using the connection string named
 * ACCOUNT_4Entities1.
 */
namespace WebApplication2.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class ACCOUNT_4Entities1 : DbContext
    {
        public ACCOUNT_4Entities1()
            : base("name=ACCOUNT_4Entities1")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing UnintentionalCodeFirstException stops Entity Framework from building the
            // model from code.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<DALEL_ACCOUNT> DALEL_ACCOUNT { get; set; }
    }
}
