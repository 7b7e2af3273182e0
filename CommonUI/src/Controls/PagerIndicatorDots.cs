/*
 * Draws a horizontal row of page dots in one Grid and rebuilds or restyles them each time the
 * bound ItemsSource changes. Each PickerItem gives a total count (FunckeyNum) and a selected index
 * (SelectID). The count is split into pages of MaxDotsNum dots, and the selected index picks both
 * the page and which dot on it is drawn large and opaque. On the first update the dots are created
 * and the grid becomes the only child. Later updates reuse that grid: they trim or regenerate
 * dots, reset every dot to the small style, then enlarge the selected one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace CommonUI.Controls
{
	public class PagerIndicatorDots : StackLayout
	{
		/// <summary>
		/// Zero-based page that holds the selection, computed as SelectID / MaxDotsNum.
		/// </summary>
		private int PageNum;
		/// <summary>
		/// Pages needed for FunckeyNum items, rounded up; it is set back to zero at the end of
		/// every update.
		/// </summary>
		private int TotalPageNum;
		/// <summary>
		/// Dots per page; no path creates more than this many dots.
		/// </summary>
		private int MaxDotsNum = 6;
		/// <summary>
		/// Holds one padded StackLayout per dot; once attached, the same instance is reused by
		/// every later update.
		/// </summary>
		Grid grid = new Grid();

		//建構子
		public PagerIndicatorDots()
		{
			this.HorizontalOptions = LayoutOptions.CenterAndExpand;
			this.VerticalOptions = LayoutOptions.Center;
			this.Orientation = StackOrientation.Horizontal;
			this.Padding = new Thickness(5, 6, 6, 7);
			this.Spacing = 10;

			// Replaces the instance from the field initializer; the create helpers place each dot
			// in row 0 at its dot index.
			grid = new Grid()
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				RowDefinitions =
				{
					new RowDefinition{ Height = GridLength.Auto},
					new RowDefinition{ Height = GridLength.Auto},
					new RowDefinition{ Height = GridLength.Auto},
					new RowDefinition{ Height = GridLength.Auto},
					new RowDefinition{ Height = GridLength.Auto},
					new RowDefinition{ Height = GridLength.Auto}
				},
				ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } }
			};
		}

		//create an unselected dot in the indicator
		private void CreateUnselectedDot(int gridCol)
		{
			// Unselected look: a 5x5 half-opaque button whose 3-unit padding makes an 11-unit
			// cell, near the 10-unit selected dot.
			Button dot = new Button()
			{
				BorderRadius = Convert.ToInt32(2),
				HeightRequest = 5,
				WidthRequest = 5,
				BackgroundColor = Color.White,
				Opacity = 0.5
			};

			StackLayout child = new StackLayout()
			{
				Padding = new Thickness(3, 3, 3, 3)
			};

			child.Children.Add(dot);

			// Column equals the dot's index within the page, which is also its position in
			// grid.Children when built in order.
			grid.Children.Add(child, gridCol, 0);
		}

		//create a selected dot in the indicator
		private void CreateSelectedDot(int gridCol)
		{
			// Selected look: a 10x10 fully opaque button with radius 5 and no padding; the restyle
			// paths below copy these exact values.
			Button dot = new Button()
			{
				BorderRadius = Convert.ToInt32(5),
				HeightRequest = 10,
				WidthRequest = 10,
				BackgroundColor = Color.White,
				Opacity = 1,
			};

			StackLayout child = new StackLayout()
			{
				Padding = new Thickness(0, 0, 0, 0)
			};
			child.Children.Add(dot);

			grid.Children.Add(child, gridCol, 0);
		}

		/// <summary>
		/// FunckeyNum is the total item count and SelectID the zero-based selected index; both
		/// drive the page math below.
		/// </summary>
		public class PickerItem
		{
			public int FunckeyNum { get; set; }
			public int SelectID { get; set; }
		}

		/// <summary>
		/// Items the source property.
		/// </summary>
		public static BindableProperty ItemsSourceProperty = BindableProperty.Create<PagerIndicatorDots, IEnumerable<PickerItem>>(
			o => o.ItemsSource, default(IEnumerable<PickerItem>), BindingMode.TwoWay,
				null,
				(bindable, oldValue, newValue) => ((PagerIndicatorDots)bindable).OnItemsSourceChanged(),
				null,
				null
			);

		/// <summary>
		/// Gets or sets the items source.
		/// </summary>
		/// <value>The items source.</value>
		public IEnumerable<PickerItem> ItemsSource
		{
			get { return (IEnumerable<PickerItem>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		/// <summary>
		/// Runs on every ItemsSource change and renders once per item, so with several items the
		/// last one decides the result. A null source leaves the children as they are, an empty
		/// source clears them, and a FunckeyNum of zero or less clears them.
		/// </summary>
		private void OnItemsSourceChanged()
		{
			if (ItemsSource != null)
			{
				if (ItemsSource.Count() > 0)
				{
					foreach (var para in ItemsSource)
					{
						if (para.FunckeyNum > 0)
						{
							// Example: FunckeyNum 14 gives 14 / 6 = 2 with remainder 2, so 3
							// pages; SelectID 13 gives PageNum 2 and dot 13 - 12 = 1.
							TotalPageNum = para.FunckeyNum / MaxDotsNum;
							if (para.FunckeyNum % MaxDotsNum > 0)
								TotalPageNum = TotalPageNum + 1;
							PageNum = para.SelectID / MaxDotsNum;

							// First render: with no children yet, build at most MaxDotsNum dots
							// and attach the grid.
							if (this.Children.Count == 0)
							{
								grid.Children.Clear();
								for (int i = 0; i < para.FunckeyNum; i++)
								{
									if (i < MaxDotsNum)
									{
										// The dot is selected when it equals SelectID minus the
										// first index of its page.
										if (i == (para.SelectID - (MaxDotsNum * (PageNum))))
										{
											CreateSelectedDot(i);
										}
										else
										{
											CreateUnselectedDot(i);
										}
									}
								}
								this.Children.Add(grid);
							}
							else
							{
								// Snapshot of the dot wrappers; a branch that removes or adds
								// dots refreshes it before the restyle loops below walk it.
								var innerLayout = grid.Children.Cast<StackLayout>().ToList();
								if (TotalPageNum > 1) //總頁數大於一頁
								{
									// Selection is on the last page, so only that page's dots are
									// kept; for 14 items the last page starts at 12, so remainTab
									// is 2.
									if (para.SelectID >= ((TotalPageNum - 1) * MaxDotsNum))  //選取筆數大於等總跟數×頁數
									{
										int remainTab = para.FunckeyNum - ((TotalPageNum - 1) * MaxDotsNum);
										if (grid.Children.Count != remainTab)
										{
											// Removes from the end down to remainTab so the lower
											// indices stay in place.
											for (int i = grid.Children.Count - 1; i >= remainTab; i--)
											{
												grid.Children.RemoveAt(i);
											}
											for (int i = grid.Children.Count; i < remainTab; i++)
											{
												CreateUnselectedDot(i);
											}
											innerLayout = grid.Children.Cast<StackLayout>().ToList();
										}

										// Resets every dot to the small, half-opaque style before
										// the selected one is enlarged.
										foreach (StackLayout stackItem in innerLayout)
										{
											var innerButton = stackItem.Children.Cast<Button>().ToList();
											if (innerButton[0].GetType() == typeof(Button))
											{
												stackItem.Padding = new Thickness(3, 3, 3, 3);
												innerButton[0].WidthRequest = 5;
												innerButton[0].HeightRequest = 5;
												innerButton[0].BorderRadius = 2;

												UnselectDot(innerButton[0]);
											}
										}

										// Enlarges the dot at the selection's offset within its
										// page and makes it fully opaque.
										if (para.SelectID >= 0)
										{
											var inButton = innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Children.Cast<Button>().ToList();
											innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Padding = new Thickness(0, 0, 0, 0);
											inButton[0].HeightRequest = 10;
											inButton[0].WidthRequest = 10;
											inButton[0].BorderRadius = 5;

											SelectDot((Button)innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Children.ToList()[0]);
										}
									}
									else  //總數大於等總跟數之最後頁數
									{
										// Selection is on an earlier page; a grid with fewer than
										// six dots, as left by a short last page, is rebuilt as a
										// full page.
										if (grid.Children.Count < MaxDotsNum)
										{
											grid.Children.Clear();

											for (int i = 0; i < para.FunckeyNum; i++)
											{
												if (i < MaxDotsNum)
												{
													if (i == (para.SelectID - (MaxDotsNum * (PageNum))))
													{
														CreateSelectedDot(i);
													}
													else
													{
														CreateUnselectedDot(i);
													}
												}
											}
										}
										else
										{
											// The grid already has a full page, so the dots are
											// only restyled.
											foreach (StackLayout stackItem in innerLayout)
											{
												var innerButton = stackItem.Children.Cast<Button>().ToList();
												if (innerButton[0].GetType() == typeof(Button))
												{
													stackItem.Padding = new Thickness(3, 3, 3, 3);
													innerButton[0].WidthRequest = 5;
													innerButton[0].HeightRequest = 5;
													innerButton[0].BorderRadius = 2;

													UnselectDot(innerButton[0]);
												}
											}
											if (para.SelectID >= 0)
											{
												var inButton = innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Children.Cast<Button>().ToList();
												innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Padding = new Thickness(0, 0, 0, 0);
												inButton[0].HeightRequest = 10;
												inButton[0].WidthRequest = 10;
												inButton[0].BorderRadius = 5;

												SelectDot((Button)innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Children.ToList()[0]);
											}
										}
									}
								}
								else  //總頁數小於等於一頁
								{
									// Single page: drop dots beyond FunckeyNum, or rebuild if the
									// count grew.
									if (para.FunckeyNum <= MaxDotsNum)
									{
										if (grid.Children.Count > para.FunckeyNum)
										{
											for (int i = grid.Children.Count - 1; i >= para.FunckeyNum; i--)
											{
												grid.Children.RemoveAt(i);
											}
										}

										if (para.FunckeyNum > grid.Children.Count)
										{
											// After the rebuild the snapshot is refreshed so the
											// restyle loop below reaches the new wrappers.
											grid.Children.Clear();

											for (int i = 0; i < para.FunckeyNum; i++)
											{
												if (i < MaxDotsNum)
												{
													if (i == (para.SelectID - (MaxDotsNum * (PageNum))))
													{
														CreateSelectedDot(i);
													}
													else
													{
														CreateUnselectedDot(i);
													}
												}
											}
											innerLayout = grid.Children.Cast<StackLayout>().ToList();
										}
									}

									// Same reset as the other branches: every dot goes back to the
									// small style.
									foreach (StackLayout stackItem in innerLayout)
									{
										var innerButton = stackItem.Children.Cast<Button>().ToList();
										if (innerButton[0].GetType() == typeof(Button))
										{
											stackItem.Padding = new Thickness(3, 3, 3, 3);
											innerButton[0].WidthRequest = 5;
											innerButton[0].HeightRequest = 5;
											innerButton[0].BorderRadius = 2;

											UnselectDot(innerButton[0]);
										}
									}

									if (para.SelectID >= 0)
									{
										var inButton = innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Children.Cast<Button>().ToList();
										innerLayout[para.SelectID - (MaxDotsNum * (PageNum))].Padding = new Thickness(0, 0, 0, 0);
										inButton[0].HeightRequest = 10;
										inButton[0].WidthRequest = 10;
										inButton[0].BorderRadius = 5;

										SelectDot((Button)innerLayout[para.SelectID].Children.ToList()[0]);
									}
								}

							}
						}
						else
						{
							// A non-positive count removes the grid, so the next positive update
							// takes the first-render path.
							this.Children.Clear();
						}
					}
				}
				else
				{
					// An empty source also removes the grid.
					this.Children.Clear();
				}
			}
			// Reset here because every update recomputes the page count from its item.
			TotalPageNum = 0;
		}

		//unselected dot appearance in the indicator
		static void UnselectDot(Button dot)
		{
			// Only opacity changes here; size, radius and padding are set by the callers.
			dot.Opacity = .5;
		}

		//selected dot appearance in the indicator
		static void SelectDot(Button dot)
		{
			dot.Opacity = 1;
		}
	}
}
