/*
 * Describes a form as panels of field rows and turns it into a tab view for one model. Render
 * groups panels into tabs, and each tab hands its fields the model, the colors and the form's
 * OpenPage relay. Validate asks every allowed field to validate. Both methods skip panels whose
 * edit capability the app's Gate does not allow.
 */
using System;
using System.Collections.Generic;
using CylaNix.Models.InterfaceBuilder.Cells;
using CylaNix.Models.InterfaceBuilder.FieldTypes;
using CylaNix.Models.Objects;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder
{
    public class Form
    {
        public List<Panel> Panels { get; set; } = new List<Panel>();
        public int id { get; set; }
        public string name { get; set; }
        public string object_type { get; set; }
        public bool @default { get; set; }
        public bool IsEditing { get; set; }

        /// <summary>
        /// Properties listed here are left out when a tab adds its fields.
        /// </summary>
        protected List<string> hiddenFields = new List<string>();
        public List<string> HiddenFields
        {
            get { return hiddenFields; }
            set { hiddenFields = value; }
        }

        /// <summary>
        /// FormTabItem routes the fields' page requests here, so one handler on the form receives
        /// them all.
        /// </summary>
        public event EventHandler OpenPage;

        public void OnOpenPage(System.Object sender, System.EventArgs e)
        {
            OpenPage?.Invoke(sender, e);
        }

        /// <summary>
        /// FormTabItem both builds its content from this flag and later finds its stack by it, so
        /// the flag must hold the same value through a Render call.
        /// </summary>
        public bool UseScrollView { get; set; } = true;
        public Color PrimaryColor { get; set; }
        public Color SecondaryColor { get; set; }
        public Color BackgroundColor { get; set; }

        public View Render(Model model)
        {
            var ui_page = new SfTabView();

            ui_page.VerticalOptions = LayoutOptions.StartAndExpand;
            ui_page.OverflowMode = OverflowMode.Scroll;

            // A height of -1 lets the tab view size to its content when the tabs do not scroll.
            if (!UseScrollView)
                ui_page.HeightRequest = -1;

            var tabs = new TabItemCollection();

            if (Panels.Count > 0)
            {
                // Panels that come before the first "tab" panel land in this untitled tab, each
                // with its own section title.
                var tab = new FormTabItem(UseScrollView);
                tab.Title = "";
                tab.Model = model;
                tab.PrimaryColor = PrimaryColor;
                tab.SecondaryColor = SecondaryColor;
                tab.Form = this;

                foreach (var panel in Panels)
                {
                    if (string.IsNullOrEmpty(panel.edit_capability)
                        || CylaNix.App.Gate.Allows(panel.edit_capability))
                    {
                        // Example: panels A (section), B (tab), C (section), D (tab) give two
                        // tabs, "B" holding A, B and C, then "D". A tab panel with an empty title
                        // leaves the tab untitled, so the next tab panel also joins it.
                        if (panel.type == "tab")
                        {
                            if (string.IsNullOrEmpty(tab.Title))
                            {
                                tab.Title = panel.title;
                                tab.AddPanel(panel, false, this.IsEditing);
                            }
                            else
                            {
                                tabs.Add(tab);
                                tab = new FormTabItem(UseScrollView);
                                tab.Title = panel.title;
                                tab.Model = model;
                                tab.PrimaryColor = PrimaryColor;
                                tab.SecondaryColor = SecondaryColor;
                                tab.Form = this;
                                tab.AddPanel(panel, false, this.IsEditing);
                            }
                        }
                        else
                        {
                            tab.AddPanel(panel, true, this.IsEditing);
                        }
                    }
                }

                tabs.Add(tab);
            }

            // A lone tab hides its header; with no panels the tab list stays empty.
            if (tabs.Count == 1)
                ui_page.DisplayMode = TabDisplayMode.NoHeader;
            
            ui_page.Items = tabs;
            return ui_page;
        }

        public bool Validate()
        {
            var valid = true;

            if (Panels.Count > 0)
            {
                foreach (var panel in Panels)
                {
                    if (string.IsNullOrEmpty(panel.edit_capability)
                        || CylaNix.App.Gate.Allows(panel.edit_capability))
                    {
                        foreach (var row in panel.Fields)
                        {
                            if (row.Count > 0)
                            {
                                foreach (var field in row)
                                {
                                    // Not returning early lets every field run its own Validate
                                    // and highlight, so all failing fields show at once.
                                    if (field != null && !field.Validate())
                                    {
                                        valid = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return valid;
        }
    }
}
