/*
 * Drives the shown page from text commands. Do splits each line into a command word and the rest,
 * and runs page actions through HeadlessPlatform.Invoke. The yes, no and answer commands only
 * enqueue answers on HeadlessPlatform. Every action resolves its target with Find, which walks the
 * visible tree of Screen and compares the names from Names without case. Show prints the page,
 * turning each visible element into a line with Describe and each list into rows with Rows.
 * Failures are printed instead of thrown, and each command ends by waiting for the app to go idle,
 * so commands run one after another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using dotMorten.Xamarin.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Platform.StandIn;

namespace Backoffice_Mobile.Droid
{
    /// <summary>
    /// The user's hands and eyes with no touch screen: one command a line from standard input
    /// does on the page shown what a finger would (type, tap, pick, search), and "show" prints
    /// what the page shows. Controls are named by their x:Name, text, placeholder or title, a
    /// date by the path its date is bound to, and an image by its source.
    /// </summary>
    public class ConsoleUser
    {
        /// <summary>
        /// Printed by Do for any command word it does not know.
        /// </summary>
        public const string Help = "commands: show | type <control> <text> (a control of several words in quotes) | tap <control or tab> | pick <control> <index or text> | item <list> <index> | search <text> | refresh <list> | go <route> | menu <title> | yes | no | answer <button> | network on|off";

        /// <summary>
        /// Returns only after the app has gone idle, so the caller can read the next line at once;
        /// no exception from a command leaves this method.
        /// </summary>
        public void Do(string line)
        {
            // A count of 2 keeps everything after the first word in one piece: type "First name"
            // Ann gives the command type and the rest "First name" Ann, which Split then takes
            // apart.
            var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank or all-space line returns here, without the idle waits below.
            if (words.Length == 0)
            {
                return;
            }
            var rest = words.Length > 1 ? words[1] : "";
            // For single-argument commands, quotes are stripped from both ends, so tap "Save all"
            // looks for Save all.
            var one = rest.Trim('"');
            try
            {
                // Only the command word is lower-cased, so TAP and tap are the same; arguments
                // keep their case.
                switch (words[0].ToLowerInvariant())
                {
                    case "show": HeadlessPlatform.Invoke(Show); break;
                    // Split has no side effects, so calling it twice gives the same name and text.
                    case "type": HeadlessPlatform.Invoke(() => Type(Split(rest).Item1, Split(rest).Item2)); break;
                    case "tap": HeadlessPlatform.Invoke(() => Tap(one)); break;
                    case "pick": HeadlessPlatform.Invoke(() => Pick(Split(rest).Item1, Split(rest).Item2)); break;
                    // int.Parse throws on a non-numeric index, and the catch below prints the
                    // message.
                    case "item": HeadlessPlatform.Invoke(() => TapItem(Split(rest).Item1, int.Parse(Split(rest).Item2))); break;
                    case "search": HeadlessPlatform.Invoke(() => Search(one)); break;
                    case "refresh": HeadlessPlatform.Invoke(() => ((IListViewController)Find<ListView>(one)).SendRefreshing()); break;
                    // The route is the rest of the line as typed, with its quotes kept.
                    case "go": HeadlessPlatform.Invoke(() => Shell.Current.GoToAsync(rest)); break;
                    case "menu": HeadlessPlatform.Invoke(() => Menu(one)); break;
                    // These three touch no page. Each only enqueues a value on a HeadlessPlatform
                    // answer queue.
                    case "yes": HeadlessPlatform.AlertAnswers.Enqueue(true); break;
                    case "no": HeadlessPlatform.AlertAnswers.Enqueue(false); break;
                    case "answer": HeadlessPlatform.ActionSheetAnswers.Enqueue(one); break;
                    // Only the exact word off cuts access; on, or any other text, sets Internet
                    // access.
                    case "network": Xamarin.Essentials.Connectivity.SetNetworkAccess(rest == "off" ? Xamarin.Essentials.NetworkAccess.None : Xamarin.Essentials.NetworkAccess.Internet); break;
                    default: Console.WriteLine(Help); break;
                }
            }
            catch (Exception ex)
            {
                // Lookup failures from Find, parse errors and anything the app throws while
                // handling the command are all printed with a [user] prefix, and reading goes on.
                Console.WriteLine($"[user] {ex.Message}");
            }
            // Work the app hands to other threads (such as a Task.Run navigation) gets a moment to
            // come back before the next command.
            HeadlessPlatform.WaitIdle(TimeSpan.FromSeconds(60));
            // The pause sits between two waits, so work posted back during it is drained by the
            // second wait before Do returns.
            System.Threading.Thread.Sleep(300);
            HeadlessPlatform.WaitIdle(TimeSpan.FromSeconds(60));
        }

        /// <summary>
        /// The control's name and the rest; a name of several words is written in quotes.
        /// </summary>
        private static Tuple<string, string> Split(string text)
        {
            // A quoted name ends at the next quote: in "First name" Ann the closing quote is at
            // index 11, which gives the name First name and the text Ann. With no closing quote,
            // IndexOf returns -1 and Substring throws, which Do prints.
            if (text.StartsWith("\""))
            {
                var end = text.IndexOf('"', 1);
                return Tuple.Create(text.Substring(1, end - 1), text.Substring(end + 1).Trim());
            }
            // Unquoted, the name is the first word and the text is all that follows the first
            // space: Email a b gives Email and a b, and a lone word gives an empty text.
            var parts = text.Split(' ', 2);
            return Tuple.Create(parts[0], parts.Length > 1 ? parts[1] : "");
        }

        /// <summary>
        /// The tabbed page shown: the platform shows its current tab.
        /// </summary>
        private static TabbedPage Tabs => HeadlessPlatform.CurrentPage as TabbedPage ?? HeadlessPlatform.CurrentPage?.Parent as TabbedPage;

        /// <summary>
        /// Every lookup and Show work inside this page: the selected tab's page when tabs are
        /// shown, else the current page.
        /// </summary>
        private static Page Screen => Tabs?.CurrentPage ?? HeadlessPlatform.CurrentPage;

        /// <summary>
        /// Yields depth-first, parent before children. An invisible VisualElement is dropped with
        /// its whole subtree, so hidden controls can be neither found nor printed. Each child
        /// collection is copied to a list before the walk goes into it.
        /// </summary>
        private static IEnumerable<Element> Visible(Element root)
        {
            if (root is VisualElement visual && !visual.IsVisible)
            {
                yield break;
            }
            yield return root;
            foreach (var child in ((IElementController)root).LogicalChildren.ToList())
            {
                foreach (var element in Visible(child))
                {
                    yield return element;
                }
            }
        }

        /// <summary>
        /// The first element of type T in walk order with any matching name wins. A null name never
        /// matches. With no match it throws InvalidOperationException naming the type and the name.
        /// </summary>
        private static T Find<T>(string name) where T : Element
        {
            var found = Visible(Screen).OfType<T>().FirstOrDefault(e => Names(e).Any(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)));
            return found ?? throw new InvalidOperationException($"no {typeof(T).Name} \"{name}\" on this page");
        }

        /// <summary>
        /// Every element answers to its StyleId and AutomationId, plus at most one name from the
        /// first case its type matches.
        /// </summary>
        private static IEnumerable<string> Names(Element e)
        {
            yield return e.StyleId;
            yield return e.AutomationId;
            switch (e)
            {
                case Label label: yield return label.Text; break;
                case Button button: yield return button.Text; break;
                case Entry entry: yield return entry.Placeholder; break;
                case SearchBar bar: yield return bar.Placeholder; break;
                case Picker picker: yield return picker.Title; break;
                case AutoSuggestBox box: yield return box.PlaceholderText; break;
                // A date picker bound to {Binding StartDate} answers to StartDate.
                case DatePicker date: yield return BoundPath(date, DatePicker.DateProperty); break;
                // Only file images get a name here; any other source yields null, which matches
                // nothing.
                case Image image: yield return (image.Source as FileImageSource)?.File; break;
            }
        }

        /// <summary>
        /// The path a property is bound to, which names a control that has no x:Name.
        /// </summary>
        private static string BoundPath(BindableObject bindable, BindableProperty property)
        {
            // Reads the binding through BindableObject's non-public GetContext and the Binding
            // field of the context it returns. No context, or a binding that is not a Binding,
            // yields null.
            var context = typeof(BindableObject).GetMethod("GetContext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bindable, new object[] { property });
            return (context?.GetType().GetField("Binding").GetValue(context) as Binding)?.Path;
        }

        /// <summary>
        /// AutoSuggestBox is tested before InputView and goes through its own Type. Other text
        /// inputs get the whole text at once, and a date picker parses the text with the invariant
        /// culture, such as yyyy-MM-dd.
        /// </summary>
        private static void Type(string name, string text)
        {
            var control = Find<View>(name);
            switch (control)
            {
                case AutoSuggestBox box: box.Type(text); break;
                case InputView input: input.Text = text; break;
                case DatePicker date: date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
                default: throw new InvalidOperationException($"cannot type into {control.GetType().Name}");
            }
        }

        /// <summary>
        /// Tries, in order: a tab whose title equals the name exactly, a toolbar item by text or
        /// icon file, and only then a control from Find, which ignores case. A tab and a control
        /// with the same name therefore resolve to the tab.
        /// </summary>
        private static void Tap(string name)
        {
            if (Tabs is TabbedPage tabs && tabs.Children.FirstOrDefault(t => t.Title == name) is Page tab)
            {
                tabs.CurrentPage = tab;
                return;
            }
            var toolbarItem = Screen.ToolbarItems.FirstOrDefault(t => t.Text == name || (t.IconImageSource as FileImageSource)?.File == name);
            if (toolbarItem != null)
            {
                ((IMenuItemController)toolbarItem).Activate();
                return;
            }
            Element control = Find<View>(name);
            switch (control)
            {
                case Button button: ((IButtonController)button).SendClicked(); return;
                // Check boxes and switches flip their state, so two taps restore it.
                case CheckBox box: box.IsChecked = !box.IsChecked; return;
                case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return;
            }
            // A tap lands on the nearest element that listens for taps.
            for (; control is View view; control = control.Parent)
            {
                // Only the first TapGestureRecognizer of each element fires. The walk climbs while
                // the parent is a View and stops at the first that is not, such as the page, and
                // then the method throws.
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped(view);
                    return;
                }
            }
            throw new InvalidOperationException($"\"{name}\" does not take taps");
        }

        private static void Pick(string name, string choice)
        {
            // The choice is read as an index whenever it parses as an int, else as shown text, so
            // an entry whose text is a number can be picked only by position.
            var control = Find<View>(name);
            if (control is AutoSuggestBox box)
            {
                var items = box.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
                // With no items the list is empty, so an index throws ArgumentOutOfRangeException
                // and a text throws from First; Do prints either.
                box.Choose(int.TryParse(choice, out var at) ? items[at] : items.First(i => box.DisplayText(i) == choice));
            }
            else if (control is Picker picker)
            {
                // A text that is not among the items gives IndexOf -1, which leaves the picker
                // with no selection rather than failing.
                picker.SelectedIndex = int.TryParse(choice, out var at) ? at : picker.Items.IndexOf(choice);
            }
            else
            {
                throw new InvalidOperationException($"cannot pick in {control.GetType().Name}");
            }
        }

        private static void TapItem(string name, int index)
        {
            Find<ListView>(name).NotifyRowTapped(index, null);
        }

        /// <summary>
        /// The shell's search box, typed a letter at a time.
        /// </summary>
        private static void Search(string text)
        {
            // The search handler is looked up on the shown page first, then on the tabbed page
            // around it.
            var handler = Shell.GetSearchHandler(Screen) ?? Shell.GetSearchHandler(Tabs ?? Screen) ?? throw new InvalidOperationException("this page has no search box");
            // The query is cleared and then grown one letter at a time, so for abc it becomes
            // empty, a, ab, abc, and code that reacts to each change sees the same steps as live
            // typing.
            handler.Query = "";
            for (var i = 1; i <= text.Length; i++)
            {
                handler.Query = text.Substring(0, i);
            }
        }

        /// <summary>
        /// A flyout entry: a page, or a menu item such as Logout.
        /// </summary>
        private static void Menu(string title)
        {
            // Only a visible item whose title equals the argument exactly is chosen, and the first
            // match wins.
            var item = Shell.Current.Items.FirstOrDefault(i => i.Title == title && i.IsVisible) ?? throw new InvalidOperationException($"no menu entry \"{title}\"");
            // An item with a MenuItem property, found by reflection, is activated as a command;
            // any other item becomes the shell's current item.
            if (item.GetType().GetProperty("MenuItem")?.GetValue(item) is MenuItem menuItem)
            {
                ((IMenuItemController)menuItem).Activate();
            }
            else
            {
                Shell.Current.CurrentItem = item;
            }
        }

        private static void Show()
        {
            // A tabbed page heads the output, so its title and tab list come before the tab's own
            // content.
            var page = Tabs ?? HeadlessPlatform.CurrentPage;
            Console.WriteLine($"== {page?.Title} ({page?.GetType().Name})");
            if (page is TabbedPage tabs)
            {
                // The selected tab is wrapped in asterisks, as in A | *B* | C.
                Console.WriteLine("tabs: " + string.Join(" | ", tabs.Children.Select(t => t == tabs.CurrentPage ? $"*{t.Title}*" : t.Title)));
            }
            // The flyout menu is listed only while the shell is not on a TabBar, and TabBar items
            // are left out.
            if (Shell.Current != null && !(Shell.Current.CurrentItem is TabBar))
            {
                Console.WriteLine("menu: " + string.Join(" | ", Shell.Current.Items.Where(i => i.IsVisible && !(i is TabBar)).Select(i => i.Title)));
            }
            if (Screen.ToolbarItems.Any())
            {
                // A toolbar item with no text is shown by its icon file, a name Tap also accepts.
                Console.WriteLine("toolbar: " + string.Join(" | ", Screen.ToolbarItems.Select(t => t.Text ?? (t.IconImageSource as FileImageSource)?.File)));
            }
            // Elements that describe as null or blank are skipped, so plain layouts print nothing.
            foreach (var element in Visible(Screen))
            {
                var text = Describe(element);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    Console.WriteLine(text);
                }
            }
        }

        /// <summary>
        /// Gives one line for an element a user reads or acts on, and null for the rest; brackets
        /// mark fields, parentheses things to tap and angle brackets choices.
        /// </summary>
        private static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    // A label in a horizontal stack prints nothing alone, because its row prints
                    // its visible labels together: labels Balance and 100 give Balance 100.
                    return label.Parent is StackLayout { Orientation: StackOrientation.Horizontal } ? null : label.Text;
                case StackLayout { Orientation: StackOrientation.Horizontal } row:
                    return string.Join(" ", row.Children.Where(c => c.IsVisible).OfType<Label>().Select(l => l.Text));
                case AutoSuggestBox box:
                    // At most the first 10 suggestions are listed.
                    return $"[{box.StyleId}: {box.Text}]" + (box.ItemsSource?.Count > 0 ? " suggestions: " + string.Join(" | ", box.ItemsSource.Cast<object>().Take(10).Select(box.DisplayText)) : "");
                case Entry entry:
                    // A password shows as **** when it has text, and empty otherwise.
                    return $"[{entry.StyleId ?? entry.Placeholder}: {(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text)}]";
                case SearchBar bar:
                    return $"[search {bar.StyleId}: {bar.Text}]";
                case Button button:
                    return $"({button.Text})";
                // Images appear only when they have a gesture recognizer, named by their file so
                // tap accepts the same name.
                case Image image when image.GestureRecognizers.Any():
                    return $"({(image.Source as FileImageSource)?.File})";
                case Picker picker:
                    // A SelectedIndex of -1 shows an empty choice, followed by every item.
                    return $"<{picker.StyleId ?? picker.Title}: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}> of {string.Join(" | ", picker.Items)}";
                case DatePicker date:
                    return $"<{date.StyleId ?? BoundPath(date, DatePicker.DateProperty)} {date.Date:yyyy-MM-dd}>";
                case CheckBox box:
                    return box.IsChecked ? "[x]" : "[ ]";
                case Switch toggle:
                    return toggle.IsToggled ? "(on)" : "(off)";
                case ListView list:
                    return Rows(list);
            }
            return null;
        }

        /// <summary>
        /// A list's rows as its template draws them, one line a row.
        /// </summary>
        private static string Rows(ListView list)
        {
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var lines = new List<string> { $"list {list.StyleId} ({items.Count} rows)" };
            foreach (var (item, index) in items.Take(40).Select((item, index) => (item, index)))
            {
                // A template selector picks a template per item; each row is built fresh from it
                // and bound to its item, so the text follows the template's bindings.
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                var cell = template?.CreateContent() as Cell;
                if (cell is ViewCell viewCell)
                {
                    viewCell.BindingContext = item;
                    // A text repeated within one row is printed once.
                    var texts = Visible(viewCell.View).Select(Describe).Where(t => !string.IsNullOrWhiteSpace(t)).Distinct();
                    lines.Add($"  {index}: " + string.Join(" | ", texts));
                }
                else if (cell is TextCell textCell)
                {
                    textCell.BindingContext = item;
                    lines.Add($"  {index}: {textCell.Text}");
                }
                else
                {
                    // With no template, or a cell of another kind, the row shows the item's
                    // ToString.
                    lines.Add($"  {index}: {item}");
                }
            }
            return string.Join(Environment.NewLine, lines);
        }
    }
}
