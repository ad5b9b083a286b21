/*
 * Entity with NO_station marked by [Key] as its primary key, used by DefaultDBContext.
 */
namespace WebApplication2.Models
{
    using System.ComponentModel.DataAnnotations;

    public class ASSET_station
    {
        [Key]
        public int NO_station { get; set; }
        public string NM_station { get; set; }
    }
}
