using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
    /// <summary>
    /// All widget types should inherit from this class.</summary>
    public class Widget
    {
        /// <summary>
        /// Get/set the slug for this widget which is used as the title of the widget.</summary>
        public string Slug { get; set; }
        /// <summary>
        /// Get/set whether this wiget can render itself in the side panel, if false the panel area will be hidden.
        /// </summary>
        public bool renderPanel { get; set; } = true;
        /// <summary>
        /// Get/set whether this widget can modify the default title created by the Render function.</summary>
        public bool canModifyTitle { get; set; }
        /// <summary>
        /// Get/set whether this widget can save & rehydrate its state after navigating off of the current page.</summary>
        public bool canModifyState { get; set; }
        /// <summary>
        /// Get/set a collection of default values which should appear as options when the widget is first added.</summary>
        public SortedList<string, string> defaults { get; set; } = new SortedList<string, string>();
        /// <summary>
        /// Triggered when the object wishes to open a new page.</summary>
        public event EventHandler OpenPage;
        /// <summary>
        /// Called to trigger the OpenPage event.</summary>
        protected void OnOpenPage(object sender, EventArgs e)
        {
            // The event is raised with the caller's sender rather than this widget, so the page
            // sees whichever control was tapped; nothing happens when no page has subscribed.
            if (OpenPage != null) OpenPage(sender, e);
        }
        /// <summary>
        /// Triggered when the widget begins an alert display.</summary>
        public event EventHandler WidgetDisplayAlert;
        /// <summary>
        /// Triggered when the widget begins a confirm alert display.</summary>
        public event WidgetDisplayConfirmEventHandler WidgetDisplayConfirm;
        /// <summary>
        /// Unlike EventHandler, this delegate returns a task so the widget can await the user's
        /// answer from the page that shows the dialog.
        /// </summary>
        public delegate Task<bool> WidgetDisplayConfirmEventHandler(object sender, System.EventArgs args);
        /// <summary>
        /// Get/set a collection of additional views which should be rendered within the title childrewn view.</summary>
        public List<View> AdditionalTitleItems { get; set; } = new List<View>();

        /// <summary>
        /// Render the options that are available to configure this widget.</summary>
        public virtual ContentView RenderWidgetOptions(SortedList<string, string> options) { return null; }
        /// <summary>
        /// Render the options that are available to configure an instance of this widget.</summary>
        public virtual ContentView RenderOptions(SortedList<string, string> options) { return null; }
        /// <summary>
        /// Renders the title of the widget.
        /// </summary>
        /// <param name="options">
        /// Options for this widget.
        /// </param>
        /// <param name="default">
        /// Default title for this widget.</param>
        /// <param name="Object">
        /// Model object.</param>
        /// <returns>
        /// WidgetTitleView which represents the title.</returns>
        public virtual WidgetTitleView RenderTitle(SortedList<string, string> options, string @default, Objects.Model Object)
        {
            // A title option that is present but empty falls back to the default, and the extra
            // title buttons collected by subclasses are passed along with it.
            return new WidgetTitleView(options.ContainsKey("title") && !string.IsNullOrEmpty(options["title"]) ? options["title"] : @default, AdditionalTitleItems) { TitleSize = buttonSize };
        }
        /// <summary>
        /// The size of Font Awesome icons.</summary>
        protected double buttonSize = 16;
        /// <summary>
        /// Renders the guts of the widget.</summary>
        /// <param name="options">
        /// Options for this widget.</param>
        /// <param name="Object">
        /// Model object.</param>
        /// <returns>
        /// WidgetContentView representing the widget.</returns>
        public virtual WidgetContentView Render(SortedList<string, string> options, Objects.Model Object)
        {
            // Fallback content for widgets that do not override Render: the slug shown as a large
            // centred label.
            Label label = new Label { Text = Slug, FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)), HorizontalTextAlignment = TextAlignment.Center };
            label.HorizontalOptions = LayoutOptions.CenterAndExpand;
            return new WidgetContentView(label);
        }
        /// <summary>
        /// Render the side panel for this widget.
        /// </summary>
        public virtual LayoutPanel RenderPanel(SortedList<string, string> options, Objects.Model Object)
        {
            // Returning null means the widget supplies no side panel.
            return null;
        }
        /// <summary>
        /// Called when the page is loaded (but lazily).  Allows us to use some rehydration techniques.</summary>
        public virtual void IsAppearing() { }
        /// <summary>
        /// Called when the page is disappearing.  Allows us to store some variables for future use while we want our app to do things like
        /// download in the background.</summary>
        public virtual void IsDisappearing() { }

        /// <summary>
        /// Display an alert, the widget can not actually display it so it calls for the page to team.</summary>
        /// <param name="title">
        /// String for the alert title bar text.</param>
        /// <param name="message">
        /// String for the message of the alert.</param>
        /// <param name="cancelButton">
        /// String for the cancel button.</param>
        protected void DisplayAlert(string title, string message, string cancelButton)
        {
            // With no subscriber the alert is silently dropped, since the widget has no page of
            // its own to show it on.
            if (WidgetDisplayAlert != null) WidgetDisplayAlert(this, new WidgetDisplayAlertEventArgs { Title = title, Message = message, CancelButton = cancelButton });
        }
        /// <summary>
        /// Queries the user for a boolean answer in a confirm dialog box.
        /// </summary>
        /// <param name="title">
        /// String for the alert title bar text.</param>
        /// <param name="message">
        /// String for the message of the alert.</param>
        /// <param name="okButton">
        /// String for the okay button.</param>
        /// <param name="cancelButton">
        /// String for the cancel button.</param>
        /// <returns>
        /// Task returning a boolean</returns>
        protected async Task<bool> DisplayConfirm(string title, string message, string okButton, string cancelButton)
        {
            // With no subscriber (or a layout with no page listening) the answer is false.
            return await (WidgetDisplayConfirm?.Invoke(this, new WidgetDisplayAlertEventArgs { Title = title, Message = message, OkButton=okButton, CancelButton = cancelButton }) ?? Task.FromResult(false));
        }
    }
}
