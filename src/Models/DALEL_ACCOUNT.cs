/*
 * Account entity. SEQ is the key DALEL_ACCOUNTController.put finds, and that method changes only
 * NM_ACC and NO_ACC.
 */
namespace WebApplication2.Models
{
    using System;
    
    public class DALEL_ACCOUNT
    {
        public int SEQ { get; set; }
        public Nullable<int> NO_ACC { get; set; }
        public string NM_ACC { get; set; }
        /// <summary>
        /// currencyController passes TBIA to RASED_TYPEE, which needs 0 or 1.
        /// </summary>
        public Nullable<int> TBIA { get; set; }
        public Nullable<int> CAS { get; set; }
        /// <summary>
        /// ListRasedController joins CAS1 against one column of the C_ACC table to pick an account
        /// group.
        /// </summary>
        public Nullable<int> CAS1 { get; set; }
        public Nullable<int> CAS2 { get; set; }
        public Nullable<int> CAS3 { get; set; }
        public Nullable<int> T_ACC { get; set; }
        public Nullable<int> LOCTION { get; set; }
        public Nullable<int> SHKL { get; set; }
        public Nullable<int> DFA { get; set; }
        public string TEL { get; set; }
    }
}
