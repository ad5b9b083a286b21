/*
 * Database-first Entity Framework context for U_ser, using the connection string named
 * BrilalixEntities.
 */
namespace WebApplication2.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class BrilalixEntities : DbContext
    {
        public BrilalixEntities()
            : base("name=BrilalixEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing UnintentionalCodeFirstException stops Entity Framework from building the
            // model from code.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<U_ser> U_ser { get; set; }
    }
}
