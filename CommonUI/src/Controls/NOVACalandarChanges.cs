/*
 * Bit flags naming which calendar settings changed; All combines all three.
 */
namespace CommonUI.Controls
{
	using System;

	using CommonUI.ControlBases;

	using Xamarin.Forms;

	[Flags]
	public enum NOVACalandarChanges
	{
		MaxMin = 1,
		StartDate = 2,
		StartDay = 4,
		All = MaxMin | StartDate | StartDay
	}
}
