/*
 * Process-wide values held in static properties, so every caller shares one copy and an instance
 * holds no state of its own. Until set, they are false, 0 and Guid.Empty.
 */
using System;
using System.Collections.Generic;

namespace JalnovoAccModel
{
    public class CGolobalValueModel
    {
        public static bool CheckMahiat { get; set; }
        public static int lenGroup { get; set; }
        public static int lenKol { get; set; }
        public static int lenMoe { get; set; }
        public static int lenJoz { get; set; }
        public static int FirstSanadID { get; set; }
        public static Guid GFirstSanadID { get; set; }
    }
}
