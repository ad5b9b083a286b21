/*
 * Plain entity that ASSET_stationController posts through ACCOUNT_4Entities.
 */
namespace WebApplication2.Models
{
    public class ASSET_estate
    {
        public int NO_estate { get; set; }
        public string NM_estate { get; set; }

    }
}
