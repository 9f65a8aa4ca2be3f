// Stand-in for the dotMorten.Xamarin.Forms.AutoSuggestBox control (not served here), written
// from the app's pages and view models: a text box that offers suggestions. With no platform
// renderer behind it, the user's side is Type (a typed edit) and Choose (a suggestion picked);
// they raise TextChanged, SuggestionChosen and QuerySubmitted in the order the app's handlers
// expect, and any other change of Text raises TextChanged as a programmatic change.
using System;
using System.Collections;
using Xamarin.Forms;

namespace dotMorten.Xamarin.Forms
{
    public enum AutoSuggestionBoxTextChangeReason
    {
        UserInput,
        ProgrammaticChange,
        SuggestionChosen
    }

    public class AutoSuggestBoxTextChangedEventArgs : EventArgs
    {
        internal AutoSuggestBoxTextChangedEventArgs(AutoSuggestionBoxTextChangeReason reason) => Reason = reason;

        public AutoSuggestionBoxTextChangeReason Reason { get; }
    }

    public class AutoSuggestBoxSuggestionChosenEventArgs : EventArgs
    {
        internal AutoSuggestBoxSuggestionChosenEventArgs(object selectedItem) => SelectedItem = selectedItem;

        public object SelectedItem { get; }
    }

    public class AutoSuggestBoxQuerySubmittedEventArgs : EventArgs
    {
        internal AutoSuggestBoxQuerySubmittedEventArgs(object chosenSuggestion) => ChosenSuggestion = chosenSuggestion;

        public object ChosenSuggestion { get; }
    }

    public class AutoSuggestBox : View
    {
        AutoSuggestionBoxTextChangeReason reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AutoSuggestBox), "", BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((AutoSuggestBox)bindable).OnTextChanged());

        public static readonly BindableProperty PlaceholderTextProperty = BindableProperty.Create(nameof(PlaceholderText), typeof(string), typeof(AutoSuggestBox), "");

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(AutoSuggestBox), Color.Default);

        public static readonly BindableProperty PlaceholderTextColorProperty = BindableProperty.Create(nameof(PlaceholderTextColor), typeof(Color), typeof(AutoSuggestBox), Color.Default);

        public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(AutoSuggestBox), "");

        public static readonly BindableProperty TextMemberPathProperty = BindableProperty.Create(nameof(TextMemberPath), typeof(string), typeof(AutoSuggestBox), "");

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(AutoSuggestBox), null);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public string PlaceholderText { get => (string)GetValue(PlaceholderTextProperty); set => SetValue(PlaceholderTextProperty, value); }

        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public Color PlaceholderTextColor { get => (Color)GetValue(PlaceholderTextColorProperty); set => SetValue(PlaceholderTextColorProperty, value); }

        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }

        public string TextMemberPath { get => (string)GetValue(TextMemberPathProperty); set => SetValue(TextMemberPathProperty, value); }

        /// <summary>The suggestions offered now.</summary>
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }

        public event EventHandler<AutoSuggestBoxTextChangedEventArgs> TextChanged;

        public event EventHandler<AutoSuggestBoxSuggestionChosenEventArgs> SuggestionChosen;

        public event EventHandler<AutoSuggestBoxQuerySubmittedEventArgs> QuerySubmitted;

        /// <summary>The user types: the text is replaced and TextChanged says UserInput.</summary>
        public void Type(string text)
        {
            SetText(text, AutoSuggestionBoxTextChangeReason.UserInput);
        }

        /// <summary>
        /// The user picks a suggestion: SuggestionChosen, then the box shows the item's
        /// TextMemberPath value, then QuerySubmitted with the item.
        /// </summary>
        public void Choose(object item)
        {
            SuggestionChosen?.Invoke(this, new AutoSuggestBoxSuggestionChosenEventArgs(item));
            SetText(MemberText(item, TextMemberPath), AutoSuggestionBoxTextChangeReason.SuggestionChosen);
            QuerySubmitted?.Invoke(this, new AutoSuggestBoxQuerySubmittedEventArgs(item));
        }

        /// <summary>How a suggestion is shown in the list (DisplayMemberPath).</summary>
        public string DisplayText(object item) => MemberText(item, DisplayMemberPath);

        void SetText(string text, AutoSuggestionBoxTextChangeReason why)
        {
            reason = why;
            try
            {
                if (Text == text) OnTextChanged();
                else Text = text;
            }
            finally
            {
                reason = AutoSuggestionBoxTextChangeReason.ProgrammaticChange;
            }
        }

        void OnTextChanged()
        {
            TextChanged?.Invoke(this, new AutoSuggestBoxTextChangedEventArgs(reason));
        }

        static string MemberText(object item, string path)
        {
            if (item == null) return "";
            if (string.IsNullOrEmpty(path)) return item.ToString();
            return item.GetType().GetProperty(path)?.GetValue(item)?.ToString() ?? "";
        }
    }
}
