/*
 * Holds receipt data in two shapes. ImageText keeps each recognized receipt field as raw text,
 * plus the unparsed RawData. Expense keeps vendor details as text, but the date and amounts are
 * nullable typed values.
 */
using System;

namespace CommonUI.OCR
{
    public class ImageText
    {
        public string ExpenseType { get; set; }
        public string VendorName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string TrxDate { get; set; }
        public string SubTotalValue { get; set; }
        public string TaxValue { get; set; }
        public string TotalValue { get; set; }
        public string RawData { get; set; }
    }

    public class Expense
    {
        public string ServiceVendorName { get; set; }
        public string ServiceVendorAddress { get; set; }
        public string ServiceVendorPhone { get; set; }
        /// <summary>
        /// A null date or amount means no value is known for it.
        /// </summary>
        public DateTime? DateCharged { get; set; }
        public double? SubTotal { get; set; }
        public double? Tax { get; set; }
        public double? Total { get; set; }
    }
}
