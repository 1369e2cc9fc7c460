/*
 * A tab page that stacks a form's panels vertically, optionally inside a scroll view. Form sets
 * Model, Form and the colors before calling AddPanel. For each visible field, AddPanel passes on
 * the model and colors, subscribes the form's page relay, and adds the field's edit or display
 * view.
 */
using System;
using System.Collections.Generic;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using CylaNix.Models.Objects;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using System.Linq;

namespace CylaNix.Models.InterfaceBuilder
{
    public class FormTabItem : SfTabItem
    {
        public Color PrimaryColor { get; set; }
        public Color SecondaryColor { get; set; }
        public Model Model { get; set; }
        public Form Form { get; set; }

        public FormTabItem(bool useScrollView = true)
        {
            var stack = new StackLayout();
            stack.Orientation = StackOrientation.Vertical;
            stack.VerticalOptions = LayoutOptions.FillAndExpand;
            // A height of -1 leaves the height to the content.
            stack.HeightRequest = -1;

            if (useScrollView)
            {
                Content = new ScrollView
                {
                    Content = stack
                };
            }
            else
            {
                Content = stack;
            }
        }

        protected void AddToStack(Panel panel, bool withTitle, bool editable)
        {
            StackLayout stack;
            // The constructor chose the wrapping from the same flag, so Form must be set before
            // any panel is added.
            if (this.Form.UseScrollView)
            {
                stack = (StackLayout)((ScrollView)Content).Content;
            }
            else
            {
                stack = (StackLayout)Content;
            }

            if (withTitle)
            {
                var sectionTitle = new Label();
                sectionTitle.Margin = new Thickness(5, 0, 0, 0);
                sectionTitle.FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label));
                sectionTitle.Text = panel.title;
                sectionTitle.TextColor = PrimaryColor;
                stack.Children.Add(sectionTitle);
            }

            foreach (List<Field> row in panel.Fields)
            {
                if (row.Count > 0)
                {
                    foreach (Field field in row)
                    {
                        // Null entries and properties listed in the form's HiddenFields are
                        // skipped.
                        if (field != null && !this.Form.HiddenFields.Contains(field.property))
                        {
                            field.Model = Model;
                            field.PrimaryColor = PrimaryColor;
                            field.SecondaryColor = SecondaryColor;
                            field.OpenPage += this.Form.OnOpenPage;

                            if (editable)
                            {
                                // Fields marked related (1) get no edit view, but they still
                                // appear when the tab is not editable.
                                if (field.options.related != 1)
                                {
                                    stack.Children.Add(field.Edit);
                                }
                            }
                            else
                            {
                                stack.Children.Add(field.Display);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// withTitle adds a large label with the panel title in the primary color before the
        /// fields; Form passes false for tab panels, whose title becomes the tab header.
        /// </summary>
        public void AddPanel(Panel panel, bool withTitle = true, bool editable = false)
        {
            this.AddToStack(panel, withTitle, editable);
        }
    }
}
