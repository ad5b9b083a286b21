/*
 * Database-first Entity Framework context for ASSET_estate, using the connection string named
 * ACCOUNT_4Entities.
 */
namespace WebApplication2.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class ACCOUNT_4Entities : DbContext
    {
        public ACCOUNT_4Entities()
            : base("name=ACCOUNT_4Entities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing UnintentionalCodeFirstException stops Entity Framework from building the
            // model from code.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<ASSET_estate> ASSET_estate { get; set; }
    }
}
