/*
 * Parameter row keyed by a byte code and a Guid, holding a name, nine decimal values and two
 * strings, f_bime and f_nonbime, none of them computed here.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class EmpParamModel
    {
        public byte code { get; set; }
        public Guid GEmpParamID { get; set; }
        public string name { get; set; }
        public decimal bime { get; set; }
        public decimal maliat { get; set; }
        public decimal md_dar { get; set; }
        public decimal saati { get; set; }
        public decimal kargar { get; set; }
        public decimal karfar { get; set; }
        public decimal bikary { get; set; }
        public decimal maxbime { get; set; }
        public string f_bime { get; set; }
        public string f_nonbime { get; set; }
        public decimal moafiat { get; set; }
    }
}
