/*
 * Database-first Entity Framework context for Api_Rs2. AcoController and SrchController swap its
 * connection string per user.
 */
namespace WebApplication2.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    
    public partial class Brilalix6Entities : DbContext
    {
        public Brilalix6Entities()
            : base("name=Brilalix6Entities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing UnintentionalCodeFirstException stops Entity Framework from building the
            // model from code.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Api_Rs2> Api_Rs2 { get; set; }
    }
}
