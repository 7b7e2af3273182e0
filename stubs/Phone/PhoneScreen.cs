// Stand-in for the device's screen and touch input: shows the current page as text and reads
// commands (tap, type, pick, toggle, select, scroll, swipe, answer, back, sleep, resume, scan, card, wait, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs.Phone
{
	public class PhoneScreen
	{
		/// <summary>
		/// One thing shown on the page, with what a command does to it.
		/// </summary>
		public class Item
		{
			public string Text;
			public Element Element;
			public object Row;
			public int Group = -1, Index = -1;
		}

		readonly PhonePlatform _platform;
		/// <summary>
		/// Alerts, action sheets and prompts are never drawn: each MessagingCenter signal is kept
		/// here in arrival order, and the answer command always resolves the oldest one; the page
		/// keeps running meanwhile, so later dialogs queue up behind it.
		/// </summary>
		readonly List<object> _dialogs = new List<object>();

		public List<Item> Items { get; } = new List<Item>();
		public Dictionary<string, Action<string>> Commands { get; } = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);
		public TextWriter Out { get; set; } = Console.Out;
		public bool Quit { get; private set; }

		public PhoneScreen(PhonePlatform platform)
		{
			_platform = platform;
			MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (p, a) => _dialogs.Add(a));
			MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (p, a) => _dialogs.Add(a));
			MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (p, a) => _dialogs.Add(a));
		}

		public IReadOnlyList<object> Dialogs => _dialogs;

		/// <summary>
		/// The pages shown, outermost first: the top modal page, else the main page, through
		/// navigation, master-detail, carousel and tabbed pages.
		/// </summary>
		public List<Page> ShownPages
		{
			get
			{
				var pages = new List<Page>();
				Page page = Application.Current?.MainPage;
				if (page == null)
					return pages;
				Page modal = page.Navigation.ModalStack.LastOrDefault();
				if (modal != null)
					page = modal;
				while (page != null)
				{
					pages.Add(page);
					if (page is NavigationPage n) page = n.CurrentPage;
					else if (page is MasterDetailPage m) page = m.IsPresented && m.Master != null ? m.Master : m.Detail;
					else if (page is CarouselPage c) page = c.CurrentPage;
					else if (page is TabbedPage t) page = t.CurrentPage;
					else page = null;
				}
				return pages;
			}
		}

		/// <summary>
		/// The page the user sees.
		/// </summary>
		public Page CurrentPage => ShownPages.LastOrDefault();

		List<Page> _shown = new List<Page>();

		/// <summary>
		/// Sends Disappearing and Appearing to the pages that leave or come on screen, as the platform does.
		/// </summary>
		public void Settle(TimeSpan quiet)
		{
			// Appearing and Disappearing are raised here by comparing ShownPages before and after
			// pumping, for at most 20 rounds, not by renderers as pages attach and detach; pages
			// that left get Disappearing innermost first, then new pages get Appearing outermost
			// first.
			for (int i = 0; i < 20; i++)
			{
				_platform.Pump(quiet);
				List<Page> pages = ShownPages;
				if (pages.SequenceEqual(_shown))
					return;
				foreach (Page gone in _shown.Where(p => !pages.Contains(p)).Reverse())
					gone.SendDisappearing();
				EnablePlatform(Application.Current?.MainPage);
				foreach (Page come in pages.Where(p => !_shown.Contains(p)))
					come.SendAppearing();
				_shown = pages;
			}
		}

		static readonly System.Reflection.PropertyInfo IsPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);

		/// <summary>
		/// Marks the pages shown as on the platform, as a renderer does; a page sends its alerts only then.
		/// </summary>
		static void EnablePlatform(Page page, bool modals = true)
		{
			if (page == null)
				return;
			// The flag is set by reflection because no renderer exists to set it.
			IsPlatformEnabled.SetValue(page, true);
			if (modals)
				foreach (Page modal in page.Navigation.ModalStack)
					EnablePlatform(modal, false);
			foreach (Element child in ((IElementController)page).LogicalChildren)
				if (child is Page p)
					EnablePlatform(p, false);
		}

		public string Render()
		{
			Items.Clear();
			var sb = new StringBuilder();
			Page page = CurrentPage;
			sb.AppendLine("== " + (page == null ? "(no page)" : (string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title + " (" + page.GetType().Name + ")")) + " ==");
			if (page != null)
			{
				foreach (ToolbarItem t in page.ToolbarItems)
					Add(sb, "[toolbar] " + t.Text, t);
				if (page is ContentPage cp && cp.Content != null)
					Walk(cp.Content, sb);
				else
					foreach (Element e in ((IElementController)page).LogicalChildren)
						Walk(e, sb);
			}
			foreach (object d in _dialogs)
			{
				if (d is AlertArguments a)
					sb.AppendLine("! alert: " + a.Title + " | " + a.Message + " [" + string.Join("/", new[] { a.Accept, a.Cancel }.Where(x => x != null)) + "]");
				else if (d is ActionSheetArguments s)
					sb.AppendLine("! choose: " + s.Title + " [" + string.Join("/", (s.Buttons ?? new string[0]).Concat(new[] { s.Destruction, s.Cancel }).Where(x => x != null)) + "]");
				else if (d is PromptArguments p)
					sb.AppendLine("! prompt: " + p.Title + " | " + p.Message + " [" + p.Accept + "/" + p.Cancel + "]");
			}
			return sb.ToString();
		}

		void Add(StringBuilder sb, string text, Element element, object row = null, int group = -1, int index = -1)
		{
			Items.Add(new Item { Text = text, Element = element, Row = row, Group = group, Index = index });
			sb.AppendLine(" " + Items.Count + ". " + text);
		}

		static string Texts(Element e)
		{
			var parts = new List<string>();
			void Collect(Element x)
			{
				if (x is VisualElement v && !v.IsVisible) return;
				if (x is Label l && !string.IsNullOrWhiteSpace(l.Text ?? l.FormattedText?.ToString())) parts.Add((l.Text ?? l.FormattedText.ToString()).Trim());
				else if (x is Button b && !string.IsNullOrWhiteSpace(b.Text)) parts.Add(b.Text.Trim());
				else if (x is Entry en) parts.Add(en.Text ?? "");
				foreach (Element c in ((IElementController)x).LogicalChildren) Collect(c);
			}
			Collect(e);
			return string.Join(" | ", parts.Where(p => p.Length > 0));
		}

		void Walk(Element e, StringBuilder sb)
		{
			if (e is VisualElement v && !v.IsVisible)
				return;
			switch (e)
			{
				case Button b: Add(sb, "[button] " + (b.Text ?? b.ImageSource?.ToString() ?? "") + (b.IsEnabled ? "" : " (disabled)"), b); return;
				case Entry en: Add(sb, "[entry] " + (string.IsNullOrEmpty(en.Text) ? "(" + en.Placeholder + ")" : (en.IsPassword ? new string('*', en.Text.Length) : "\"" + en.Text + "\"")), en); return;
				case Editor ed: Add(sb, "[editor] " + (string.IsNullOrEmpty(ed.Text) ? "(" + ed.Placeholder + ")" : "\"" + ed.Text + "\""), ed); return;
				case SearchBar s: Add(sb, "[search] " + (string.IsNullOrEmpty(s.Text) ? "(" + s.Placeholder + ")" : "\"" + s.Text + "\""), s); return;
				case Switch sw: Add(sb, "[switch] " + (sw.IsToggled ? "on" : "off"), sw); return;
				case CheckBox cb: Add(sb, "[check] " + (cb.IsChecked ? "on" : "off"), cb); return;
				case Picker p:
					var names = new List<string>();
					for (int i = 0; i < p.Items.Count; i++) names.Add(i + ":" + p.Items[i]);
					Add(sb, "[picker] " + p.Title + " = " + (p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : "(none)") + " {" + string.Join(", ", names) + "}", p);
					return;
				case DatePicker d: Add(sb, "[date] " + d.Date.ToString(d.Format ?? "d"), d); return;
				case TimePicker t: Add(sb, "[time] " + t.Time, t); return;
				case ListView lv: Rows(lv, sb); return;
				case CommonUI.Controls.Calendar cal:
					var month = (cal.SpecialDates ?? new List<CommonUI.Controls.SpecialDate>()).Where(d => d.Date.Year == cal.StartDate.Year && d.Date.Month == cal.StartDate.Month);
					Add(sb, "[calendar] " + cal.StartDate.ToString("MM/yyyy") + (cal.SelectedDate.HasValue ? " selected " + cal.SelectedDate.Value.ToString("MM/dd") : "") + " | marked " + string.Join(", ", month.Select(d => d.Date.ToString("dd")).Distinct().OrderBy(d => d)), cal);
					return;
				case Zumero.DataGrid g: GridRows(g, sb); return;
				case Label l:
					string text = l.Text ?? l.FormattedText?.ToString();
					if (!string.IsNullOrWhiteSpace(text))
						Add(sb, (l.GestureRecognizers.OfType<TapGestureRecognizer>().Any() ? "[tap] " : "") + text.Trim(), l);
					return;
			}
			if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
			{
				Add(sb, "[tap] " + Texts(view), view);
				return;
			}
			foreach (Element c in ((IElementController)e).LogicalChildren.ToList())
				Walk(c, sb);
			if (e is ContentView cv && cv.Content != null && !((IElementController)e).LogicalChildren.Contains(cv.Content))
				Walk(cv.Content, sb);
		}

		/// <summary>
		/// A row's cell (or view) made from the list's template, its parent the list as on the device.
		/// </summary>
		static object RowContent(ListView lv, object item)
		{
			DataTemplate template = lv.ItemTemplate is DataTemplateSelector sel ? sel.SelectTemplate(item, lv) : lv.ItemTemplate;
			object content = template?.CreateContent();
			if (content is Cell cell)
			{
				cell.Parent = lv;
				cell.BindingContext = item;
			}
			if (content is View v)
				v.BindingContext = item;
			return content;
		}

		static string RowText(ListView lv, object item)
		{
			object content = RowContent(lv, item);
			if (content is TextCell tc) return tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " | " + tc.Detail);
			if (content is ViewCell vc && vc.View != null) return Texts(vc.View);
			if (content is View v) return Texts(v);
			return item?.ToString();
		}

		/// <summary>
		/// Taps the link or button of a row whose text is the given one ("tap N Edit").
		/// </summary>
		static bool TapInRow(ListView lv, object item, string text)
		{
			View Find(Element e)
			{
				if (e is VisualElement ve && !ve.IsVisible) return null;
				if ((e is Button b && string.Equals(b.Text?.Trim(), text, StringComparison.OrdinalIgnoreCase))
					|| (e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any() && string.Equals(Texts(v), text, StringComparison.OrdinalIgnoreCase)))
					return (View)e;
				return ((IElementController)e).LogicalChildren.Select(Find).FirstOrDefault(x => x != null);
			}
			object content = RowContent(lv, item);
			View target = Find(content is ViewCell vc ? vc.View : content as View);
			if (target is Button button) ((IButtonController)button).SendClicked();
			else if (target != null) foreach (TapGestureRecognizer g in target.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) g.SendTapped(target);
			return target != null;
		}

		void Rows(ListView lv, StringBuilder sb)
		{
			if (lv.ItemsSource == null)
				return;
			int g = 0;
			foreach (object row in lv.ItemsSource)
			{
				if (lv.IsGroupingEnabled && row is IEnumerable group && !(row is string))
				{
					object key = row.GetType().GetProperty("Key")?.GetValue(row);
					sb.AppendLine("  -- " + (key ?? row));
					int i = 0;
					foreach (object item in group)
						Add(sb, "[row] " + RowText(lv, item), lv, item, g, i++);
					g++;
				}
				else
				{
					Add(sb, "[row] " + RowText(lv, row), lv, row, -1, g++);
				}
			}
		}

		/// <summary>
		/// A grid: the headers of the columns with a width, then one row per grid row.
		/// </summary>
		void GridRows(Zumero.DataGrid g, StringBuilder sb)
		{
			var columns = g.Columns.Where(c => c.Width > 0).ToList();
			string Cell(Zumero.Column c, object row)
			{
				var v = c.Template?.CreateContent() as View;
				if (v == null) return "";
				v.BindingContext = row;
				return Texts(v);
			}
			sb.AppendLine("  -- " + string.Join(" | ", columns.Select(c => c.HeaderView == null ? "" : Texts(c.HeaderView))));
			int i = 0;
			foreach (object row in g.Rows ?? new List<object>())
				Add(sb, "[row] " + string.Join(" | ", columns.Select(c => Cell(c, row))), g, row, -1, i++);
		}

		public const string Help = "commands: tap N [TEXT in a row, DATE on a calendar] | type N TEXT | pick N CHOICE | toggle N | select N | scroll N (a list to row N) | swipe (the side menu) | answer TEXT | back | sleep | resume | scan DATA | card DATA | wait SECONDS | show | quit | help";

		/// <summary>
		/// Runs one command line; gives false for an unknown command.
		/// </summary>
		public bool Execute(string line)
		{
			line = (line ?? "").Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				return true;
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			Item Target(out string arg)
			{
				int s2 = rest.IndexOf(' ');
				string n = s2 < 0 ? rest : rest.Substring(0, s2);
				arg = s2 < 0 ? "" : rest.Substring(s2 + 1);
				return int.TryParse(n, out int k) && k >= 1 && k <= Items.Count ? Items[k - 1] : null;
			}
			switch (verb.ToLowerInvariant())
			{
				case "help": Out.WriteLine(Help); return true;
				case "show": return true;
				case "quit": Quit = true; return true;
				case "wait":
					double.TryParse(rest, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double sec);
					_platform.RunFor(TimeSpan.FromSeconds(sec));
					return true;
				case "sleep": Application.Current?.SendSleep(); return true;
				case "resume": Application.Current?.SendResume(); return true;
				case "answer": return Answer(rest);
				case "swipe":
					MasterDetailPage side = ShownPages.OfType<MasterDetailPage>().LastOrDefault();
					if (side == null || !side.IsGestureEnabled) { Out.WriteLine("no side menu"); return false; }
					// The side menu opens by setting IsPresented at once, with no drag or
					// animation; a master-detail page whose IsGestureEnabled is false is refused.
					side.IsPresented = true;
					return true;
				case "scroll":
					Item row = Target(out string _);
					if (!(row?.Element is ListView list) || row.Row == null) { Out.WriteLine("no such row: " + rest); return false; }
					// A fresh cell is built from the list's template for that row and gets
					// CellAppearing, so the cell passed on is not one that is kept on screen; a
					// row is reached only by its number in the last render.
					list.SendCellAppearing((Cell)RowContent(list, row.Row));
					return true;
				case "tap":
				case "select":
				case "type":
				case "pick":
				case "toggle":
					Item item = Target(out string arg);
					if (item == null) { Out.WriteLine("no such item: " + rest); return false; }
					Act(verb.ToLowerInvariant(), item, arg);
					return true;
			}
			if (Commands.TryGetValue(verb, out Action<string> command))
			{
				command(rest);
				return true;
			}
			Out.WriteLine("unknown command; " + Help);
			return false;
		}

		void Act(string verb, Item item, string arg)
		{
			switch (item.Element)
			{
				case ToolbarItem t: ((IMenuItemController)t).Activate(); break;
				case Button b: if (b.IsEnabled) ((IButtonController)b).SendClicked(); break;
				case Entry en:
					if (verb == "type") { en.Text = Fit(arg, en.MaxLength); en.SendCompleted(); }
					else en.Focus();
					break;
				case Editor ed: ed.Text = Fit(arg, ed.MaxLength); ed.SendCompleted(); break;
				case SearchBar s: s.Text = arg; ((ISearchBarController)s).OnSearchButtonPressed(); break;
				case Switch sw: sw.IsToggled = !sw.IsToggled; break;
				case CheckBox cb: cb.IsChecked = !cb.IsChecked; break;
				case Picker p:
					int idx = int.TryParse(arg, out int k) ? k : p.Items.IndexOf(p.Items.FirstOrDefault(x => string.Equals(x, arg, StringComparison.OrdinalIgnoreCase)));
					p.SelectedIndex = idx;
					break;
				case DatePicker d: if (DateTime.TryParse(arg, out DateTime date)) d.Date = date; break;
				case CommonUI.Controls.Calendar cal: if (!DateTime.TryParse(arg, out DateTime day) || !cal.TapDate(day)) Out.WriteLine("cannot tap " + arg); break;
				case TimePicker tp: if (TimeSpan.TryParse(arg, out TimeSpan time)) tp.Time = time; break;
				case ListView lv:
					if (verb == "tap" && arg.Length > 0) { if (!TapInRow(lv, item.Row, arg)) Out.WriteLine("no " + arg + " in the row"); }
					else if (item.Group >= 0) lv.NotifyRowTapped(item.Group, item.Index, null);
					else lv.NotifyRowTapped(item.Index, null);
					break;
				case View v:
					foreach (TapGestureRecognizer g in v.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
						g.SendTapped(v);
					break;
			}
		}

		/// <summary>
		/// The text as the platform's input takes it: no more than MaxLength characters.
		/// </summary>
		static string Fit(string text, int maxLength) => text.Length > maxLength ? text.Substring(0, maxLength) : text;

		bool Answer(string text)
		{
			object d = _dialogs.FirstOrDefault();
			if (d == null) { Out.WriteLine("no alert to answer"); return false; }
			_dialogs.Remove(d);
			bool Is(string s) => s != null && string.Equals(s, text, StringComparison.OrdinalIgnoreCase);
			if (d is AlertArguments a)
				a.SetResult(Is(a.Accept) || (a.Cancel != null && (Is("yes") || Is("ok") || Is("accept")) && !Is(a.Cancel)));
			else if (d is ActionSheetArguments s)
			{
				var all = (s.Buttons ?? new string[0]).Concat(new[] { s.Destruction, s.Cancel }).Where(x => x != null).ToList();
				// A number k picks the k-th entry of Buttons, then Destruction, then Cancel, with
				// nulls dropped; otherwise text picks the button it equals, ignoring case;
				// anything else falls back to Cancel. For example, with Buttons {"A","B"} and
				// Cancel "Back", "2" gives "B", "3" gives "Back" and "x" gives "Back".
				string choice = int.TryParse(text, out int k) && k >= 1 && k <= all.Count ? all[k - 1] : all.FirstOrDefault(x => Is(x));
				s.SetResult(choice ?? s.Cancel);
			}
			else if (d is PromptArguments p)
				p.SetResult(Is(p.Cancel) ? null : text);
			return true;
		}

		/// <summary>
		/// The command loop: settle, show the screen, read a command, until quit or end of input.
		/// </summary>
		public void Run(TextReader input)
		{
			while (!Quit)
			{
				Settle(TimeSpan.FromMilliseconds(300));
				Out.Write(Render());
				Out.Write("> ");
				Out.Flush();
				string line = input.ReadLine();
				if (line == null)
					break;
				Out.WriteLine(line);
				Execute(line);
			}
		}
	}
}
