/*
 * Flat record of settable properties with no logic, pairing value fields with pid and pname.
 */
namespace MeltaRo.Entity
{
    public class PropValueDetail
    {
        public int vid { get; set; }
        public string vname { get; set; }
        public string alias { get; set; }
        public string remark { get; set; }
        public int pid { get; set; }
        public string pname { get; set; }
        /// <summary>
        /// Stored as byte, not bool, so it ranges 0 to 255.
        /// </summary>
        public byte isparent { get; set; }
        public string pic { get; set; }
        public int sort { get; set; }
        public int status { get; set; }
    }
}
