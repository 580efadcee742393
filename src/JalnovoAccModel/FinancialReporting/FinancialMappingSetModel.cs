/*
 * One mapping set for a taxonomy version, with an optional base set, a code, version and name, a
 * status and lock flag, a content hash, a description and version bytes.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel.FinancialReporting
{
    public class FinancialMappingSetModel
    {
        public Guid MappingSetID { get; set; }
        public Guid TaxonomyVersionID { get; set; }
        /// <summary>
        /// BasedOnMappingSetID is nullable, so a set can refer to another set's key or to none.
        /// </summary>
        public Guid? BasedOnMappingSetID { get; set; }
        public string SetCode { get; set; }
        public int VersionNo { get; set; }
        public string SetNameFa { get; set; }
        public byte StatusCode { get; set; }
        public bool IsLocked { get; set; }
        /// <summary>
        /// ContentHash and RowVer are byte arrays that may be null and compare by reference with
        /// ==.
        /// </summary>
        public byte[] ContentHash { get; set; }
        public string Description { get; set; }
        public byte[] RowVer { get; set; }
    }
}
