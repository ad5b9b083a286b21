/*
 * Database-first Entity Framework context for Api_Rs3, using the connection string named
 * Brilalix6Entities2.
 */
namespace WebApplication2.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class Brilalix6Entities2 : DbContext
    {
        public Brilalix6Entities2()
            : base("name=Brilalix6Entities2")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing UnintentionalCodeFirstException stops Entity Framework from building the
            // model from code.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Api_Rs3> Api_Rs3 { get; set; }
    }
}
