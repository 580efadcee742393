/*
 * Holds one card terminal setup. It carries the terminal number and name, the linked account, and
 * Tafzil levels base, 5 and 6, each as Guid, code and name. It also holds a bank account, company,
 * active and deleted flags, and connection settings for a serial port and for TCP. The class has
 * no logic, so whichever connection fields apply is decided by the code that reads
 * CommunicationType.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class KartkhanModel
    {
        public int KartkhanID { get; set; }
        public Guid GKartkhanID { get; set; }
        public string TerminalNo { get; set; }
        public string KartkhanName { get; set; }
        public Guid GAccID { get; set; }
        public string AccCode { get; set; }
        public string AccName { get; set; }
        /// <summary>
        /// Each Tafzil level repeats Guid, code and name; the code and name are display values that
        /// the class does not tie to the Guid.
        /// </summary>
        public Guid GTafzilID { get; set; }
        public string TafzilCode { get; set; }
        public string TafzilName { get; set; }
        public Guid GTafzilID5 { get; set; }
        public string TafzilCode5 { get; set; }
        public string TafzilName5 { get; set; }
        public Guid GTafzilID6 { get; set; }
        public string TafzilCode6 { get; set; }
        public string TafzilName6 { get; set; }
        public Guid GAccountID { get; set; }
        public string AccountCode { get; set; }
        public string AccountName { get; set; }
        public Guid GCompanyID { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// A free string; nothing here limits its values.
        /// </summary>
        public string CommunicationType { get; set; }
        public string SwitchData { get; set; }
        public string SerialPortName { get; set; }
        public int Baudrate { get; set; }
        public int PosBankId { get; set; }
        public string TCPPosIP { get; set; }
        public int TCPPort { get; set; }
        /// <summary>
        /// The audit users here are strings, unlike the Guid creators in the other models.
        /// </summary>
        public string CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string LastUpdatedBy { get; set; }
        public string LastUpdatedDate { get; set; }
    }
}
