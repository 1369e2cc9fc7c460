/*
 * Turns a configured set of widgets into one scrolling column for a model. Render goes through the
 * layout's columns in order, asks the runtime for each widget by context and slug, checks its
 * capability, and places it in a collapsible LayoutPanel. The widgets it keeps receive the later
 * IsAppearing and IsDisappearing calls. Widget events for opening pages, alerts and confirmations
 * are passed on through this layout's own events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CylaNix.Models.InterfaceBuilder.Widgets;
using CylaNix.Models.Objects;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder
{
    public class Layout
    {
        public List<LayoutWidget> widgets { get; set; } = new List<LayoutWidget>();

        protected List<Widget> renderedWidgets = new List<Widget>();

        public int id { get; set; }
        public string title { get; set; }
        public string context { get; set; }
        public int columns { get; set; }
        public string Capability { get; set; }
        public bool is_default { get; set; }

        public event EventHandler OpenPage;

        protected void OnOpenPage(System.Object sender, System.EventArgs e)
        {
            OpenPage?.Invoke(sender, e);
        }

        public Color PrimaryColor { get; set; }
        public Color SecondaryColor { get; set; }
        public Color BackgroundColor { get; set; }

        public event EventHandler WidgetDisplayAlert;

        public delegate Task<bool> WidgetDisplayConfirmEventHandler(System.Object sender, System.EventArgs args);
        public event WidgetDisplayConfirmEventHandler WidgetDisplayConfirm;


        public View Render(Model model)
        {
            var list = new StackLayout();
            list.Margin = new Thickness(5);
            // Widgets of an earlier Render are dropped, so only the shown ones get appearing calls.
            renderedWidgets.Clear();

            // With no widgets configured, a single "Layout Empty" label is returned instead of a
            // scroll view.
            if (widgets.Count == 0)
            {
                var lbl_empty = new Label();
                lbl_empty.Text = "Layout Empty";
                lbl_empty.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                lbl_empty.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lbl_empty.HorizontalTextAlignment = TextAlignment.Center;
                return lbl_empty;
            }
            else
            {
                // Columns are read in order from 1 to columns and stacked one after another. With
                // columns at 3, all column 1 widgets come first, and a widget whose Column is 0 or
                // above columns is never shown.
                for(var i = 0; i < columns; i++)
                {
                    foreach (var wcfg in widgets.Where(c => c.Column == i + 1))
                    {
                        var widget = CylaNix.App.Runtime.Widgets.GetInstance(context, wcfg.Slug);

                        if (widget != null)
                        {
                            widget.OpenPage += this.OnOpenPage;
                            widget.WidgetDisplayAlert += this.OnWidgetDisplayAlert;
                            widget.WidgetDisplayConfirm += this.OnWidgetDisplayConfirm;

                            // A layout entry with no settings takes the widget's defaults, and
                            // that assignment stays on the entry for later renders.
                            if (wcfg.Settings == null || wcfg.Settings.Count == 0)
                            {
                                wcfg.Settings = widget.defaults;
                            }

                            // A missing or empty "capability" setting shows the widget; otherwise
                            // the Gate must allow it.
                            if (!wcfg.Settings.ContainsKey("capability") ||
                                string.IsNullOrEmpty(wcfg.Settings["capability"]) ||
                                CylaNix.App.Gate.Allows(wcfg.Settings["capability"]))
                            {
                                LayoutPanel stack;

                                // When renderPanel is set, the layout builds the panel from the
                                // widget's title and content views; otherwise the widget supplies
                                // the whole panel.
                                if (widget.renderPanel)
                                {
                                    stack = new LayoutPanel(
                                        widget.RenderTitle(wcfg.Settings, wcfg.Title, model),
                                        widget.Render(wcfg.Settings, model)
                                    );
                                }
                                else
                                {
                                    stack = widget.RenderPanel(wcfg.Settings, model);
                                }

                                // Only "closed" collapses the panel; any other value leaves it
                                // open, and with no key nothing is set.
                                if (wcfg.Settings.ContainsKey("default_state"))
                                {
                                    stack.IsCollapsed =
                                        (wcfg.Settings["default_state"] == "closed" ? true : false);
                                }

                                // Only widgets that passed the capability check are tracked for
                                // the appearing and disappearing calls.
                                renderedWidgets.Add(widget);
                                list.Children.Add(stack);
                            }
                        }
                    }
                }
             }

            return new ScrollView()
            {
                Content = list
            };
        }

        public virtual void IsAppearing()
        {
            foreach (var widget in renderedWidgets)
            {
                widget.IsAppearing();
            }
        }

        public virtual void IsDisappearing()
        {
            foreach (var widget in renderedWidgets)
            {
                widget.IsDisappearing();
            }
        }

        protected void OnWidgetDisplayAlert(System.Object sender, System.EventArgs e)
        {
            WidgetDisplayAlert?.Invoke(sender, e);
        }

        protected Task<bool> OnWidgetDisplayConfirm(System.Object sender, System.EventArgs e)
        {
            // With several handlers attached, the returned task is the last handler's.
            return WidgetDisplayConfirm?.Invoke(sender, e);
        }
    }
}
