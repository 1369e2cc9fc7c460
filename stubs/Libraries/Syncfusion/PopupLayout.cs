// Stand-in for Syncfusion.XForms.PopupLayout (Syncfusion Essential Studio for Xamarin: SfPopupLayout),
// built from plain Xamarin.Forms views: a Grid holding Content, over which Show() lays the popup
// (header, content and its accept/decline Buttons).
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode { None }

    public enum AppearanceMode { TwoButton }

    /// <summary>The popup itself; reached through SfPopupLayout.PopupView.</summary>
    public class PopupView : ContentView
    {
        internal SfPopupLayout Owner;

        public AnimationMode AnimationMode { get; set; }
        public AppearanceMode AppearanceMode { get; set; }
        /// <summary>
        /// No close button is drawn whatever ShowCloseButton says, and AnimationMode is ignored.
        /// </summary>
        public bool ShowCloseButton { get; set; }
        public string AcceptButtonText { get; set; }
        public string DeclineButtonText { get; set; }
        public ICommand AcceptCommand { get; set; }
        public ICommand DeclineCommand { get; set; }
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate ContentTemplate { get; set; }

        // Built afresh each time the popup opens; a footer button runs its command and closes it.
        internal void Build()
        {
            var decline = new Button { Text = DeclineButtonText ?? "Decline" };
            decline.Clicked += (s, e) => { DeclineCommand?.Execute(null); Owner.IsOpen = false; };
            var accept = new Button { Text = AcceptButtonText ?? "Accept" };
            accept.Clicked += (s, e) => { AcceptCommand?.Execute(null); Owner.IsOpen = false; };
            var stack = new StackLayout { BackgroundColor = Color.White, Padding = 10 };
            if (HeaderTemplate?.CreateContent() is View header)
                stack.Children.Add(header);
            if (ContentTemplate?.CreateContent() is View body)
                stack.Children.Add(body);
            stack.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.End, Children = { decline, accept } });
            Content = stack;
            VerticalOptions = LayoutOptions.Center;
        }
    }

    public class SfPopupLayout : Grid
    {
        private View content;
        private bool isOpen;

        public SfPopupLayout()
        {
            PopupView = new PopupView { Owner = this };
        }

        public PopupView PopupView { get; }
        /// <summary>
        /// StaysOpen is ignored: a tap outside the popup never closes it here, whereas
        /// SfPopupLayout closes on such a tap unless StaysOpen is true.
        /// </summary>
        public bool StaysOpen { get; set; }

        public View Content
        {
            get { return content; }
            set
            {
                if (content != null)
                    Children.Remove(content);
                content = value;
                if (content != null)
                    Children.Insert(0, content);
            }
        }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (value == isOpen)
                    return;
                isOpen = value;
                if (value)
                {
                    PopupView.Build();
                    Children.Add(PopupView);
                }
                else
                    Children.Remove(PopupView);
            }
        }

        public void Show()
        {
            IsOpen = true;
        }
    }
}
