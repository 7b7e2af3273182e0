/*
 * Derives from NOVAGrid and adds only a parameterless constructor.
 */
namespace CommonUI.Controls
{
	public class NOVATapGrid : NOVAGrid
	{
		public NOVATapGrid()
		{
		}
	}
}
