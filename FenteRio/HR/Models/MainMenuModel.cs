namespace FenteRio.Data.Models.MainMenuModel
{
	using FenteRio.Data.Models.Base.FunctionKeyModel;

	/// <summary>
	/// One entry of a menu built from function keys: the key, the text shown for it, and whether
	/// it may be used now (a key tied to the pay code schedule is enabled only inside the shift).
	/// </summary>
	public partial class MenuItem
	{
		public FunctionKey FunctionKeyObject { get; set; }
		public string PageLabel { get; set; }
		public bool IsEnabled { get; set; }
	}
}
