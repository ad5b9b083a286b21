/*
 * Row shape matching the columns ListDateController selects: account, line key, date, text, amount
 * and label.
 */
namespace WebApplication2.Models
{
    using System;
    
    public class Api_Rs3
    {
        public Nullable<int> DALEL_ACC { get; set; }
        public int SEQ_B { get; set; }
        public Nullable<System.DateTime> Date1 { get; set; }
        public string BIAN { get; set; }
        public Nullable<decimal> R_s { get; set; }
        public string Cas { get; set; }
    }
}
