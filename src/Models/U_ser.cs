/*
 * Login row. D_atabase holds the catalog name that Class1.Getstr returns for a matching LOGNAME
 * and LOGPSW.
 */
namespace WebApplication2.Models
{
    public class U_ser
    {
        public int LOGID { get; set; }
        public string LOGNAME { get; set; }
        public string LOGPSW { get; set; }
        public string D_atabase { get; set; }
    }
}
