namespace CommonUI.OCR
{
    /// <summary>
    /// The receipt reader an expense line keeps while its picture is read (ExpenseDetailsListViewModel).
    /// The shared code only holds it; reading a receipt into ImageText/Expense is the platform's part.
    /// </summary>
    public class OCRProcessing
    {
    }
}
