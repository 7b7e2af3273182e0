/*
 * Holds display data for one employee as plain settable properties, with NameSort deriving an
 * index letter from Name.
 */
using System;

namespace TalvaFen.Models
{
   public class Employee
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string Group { get; set; }
        public string Details { get; set; }
        public string Image { get; set; }
        public string Image1 { get; set; }
        public string Image2 { get; set; }
        public string Image3 { get; set; }
        public int SHour { get; set; }
        public int THour { get; set; }

        public string NameSort
        {
            get
            {
                // A null, empty or whitespace name sorts under "?"; otherwise the first character
                // is upper-cased with the current culture, e.g. "bob" gives "B".
                if (string.IsNullOrWhiteSpace(this.Name) || this.Name.Length == 0)
                {
                    return "?";
                }

                return this.Name[0].ToString().ToUpper();
            }
        }
    }
}
