/*
 * Entity Framework context exposing the Tarjas table, configured by the BeldebexEntities
 * connection string entry.
 */
namespace VelviTra.Modelo
{
    using System.Data.Entity;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Infrastructure;
    
    public class BeldebexEntities : DbContext
    {
        public BeldebexEntities()
            : base("name=BeldebexEntities")
        {
        }
    
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here means the model must come from mapping metadata named in the
            // connection string, not from code-first conventions.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<Tarjas> Tarjas { get; set; }
    }
}
