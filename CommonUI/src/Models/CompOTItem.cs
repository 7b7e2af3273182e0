/*
 * Holds a name and three decimal hour amounts, with no validation.
 */
namespace CommonUI.Models
{
    public class CompOTItem
    {
        public string Name { get; set; }

        public decimal AvailableHours { get; set; }

        public decimal CompHours { get; set; }

        public decimal PaidHours { get; set; }
    }

}
