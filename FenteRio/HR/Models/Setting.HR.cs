namespace FenteRio.Data.Models.SettingModel
{
	public partial class Setting
	{
		/// <summary>
		/// Read receipts to fill an expense (OCR).
		/// </summary>
		public bool lEnableOCR { get; set; }
	}
}
