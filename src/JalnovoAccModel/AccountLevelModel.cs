/*
 * One account level: int ID, code, name, and LevelLen as a byte, which limits the length to 0 to
 * 255.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class AccountLevelModel
    {
        public int LevelID { get; set; }
        public string LevelCode { get; set; }
        public byte LevelLen { get; set; }
        public string LevelName { get; set; }
    }
}
