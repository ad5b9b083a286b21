/*
 * Row shape shared by the Api_Rs2 set and the DataTables the list controllers build: account key,
 * name, type, phone, balance and label.
 */
namespace WebApplication2.Models
{
    using System;
    
    public class Api_Rs2
    {
        public int SEQ { get; set; }
        public string NM_ACC { get; set; }
        public Nullable<int> TBIA { get; set; }
        public string TEL { get; set; }
        public Nullable<decimal> R_s { get; set; }
        public string Cas { get; set; }
    }
}
