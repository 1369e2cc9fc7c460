/*
 * Widget that shows the first rows of one object type under a parent object, with taps that open a
 * row or a full sublist. Render works out the capability and columns, builds a sublist view model
 * and wires its loading events. It returns an empty view that a load fills on the main thread when
 * it finishes or fails. IsAppearing then starts the first load or a refresh, so Render must have
 * run past its early exits first, or ViewModel is still null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CylaNix.Models.Objects;
using CylaNix.Pages.Object;
using CylaNix.ViewModels.Object;
using CylaNix.Views;
using Xamarin.Forms;

namespace CylaNix.Models.InterfaceBuilder.Widgets
{
	internal class ObjectListWidget : Widget
	{
		/// <summary>
		/// Shared across loads; BeginLoading clears it, and a load that brings rows replaces the rows
		/// shown, so two loads that overlap don't show each row twice.
		/// </summary>
		private StackLayout objectList = new StackLayout();

		/// <summary>
		/// Only a default; Render replaces it with the registered "sublist" view model type before
		/// it is used.
		/// </summary>
		public Type ViewModelType = typeof(CylaNix.ViewModels.Object.List);
		protected CylaNix.ViewModels.Object.List ViewModel;

		protected ColumnGroup Columns;
		protected string object_type;
		public string ObjectType
		{
			get { return object_type; }
		}

		public int ParentId { get; set; }
		public string ParentType { get; set; }

		/// <summary>
		/// Lets IsAppearing tell the first appearance, which does a full load, from later ones,
		/// which refresh.
		/// </summary>
		protected bool firstLoad = true;
		protected string acl;
		public string Capability
		{
			get { return acl; }
			set { acl = value; }
		}

		public ObjectListWidget() : base()
		{
			this.canModifyTitle = true;
			// "0" means no group: Render only takes a group id above zero, so this default falls
			// back to the type's standard columns.
			defaults.Add("column_group_id", "0");
		}

		public override WidgetContentView Render(SortedList<string, string> options, Model Object)
		{
			if (string.IsNullOrEmpty(object_type))
			{
				Label l = new Label
				{
					Text = "Object Type not set",
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Center
				};
				l.HorizontalOptions = LayoutOptions.CenterAndExpand;
				return new WidgetContentView(l);
			}

			// The capability falls back to the registered object's acl, and else to the lowercased
			// name from GetName. A value set earlier through Capability is kept.
			if (string.IsNullOrEmpty(acl))
			{
				if (!String.IsNullOrEmpty(App.Runtime.Objects.GetRegisteredObject(object_type).acl))
				{
					acl = App.Runtime.Objects.GetRegisteredObject(object_type).acl;
				}
				else
				{
					acl = App.Runtime.Objects.GetName(object_type, true, true).ToLower();
				}
			}

			// Example: "7" picks group 7 if the type has one. "0", "abc" or an unknown id leave
			// Columns as it was, so a later Render keeps an earlier choice and only a null falls
			// back below.
			int column_group_id;
			if (options.ContainsKey("column_group_id") && 
			    Int32.TryParse(options["column_group_id"], out column_group_id) && 
			    column_group_id > 0 && 
			    App.Runtime.Columns.GetColumnGroups(object_type).Exists(x => x.id == column_group_id))
			{
				Columns = App.Runtime.Columns.GetColumnGroups(object_type).First(x => x.id == column_group_id);
			}

			if (Columns == null)
			{
				Columns = App.Runtime.Columns.GetColumns(object_type);	
			}
			
			if (Columns == null)
			{
				Label l = new Label
				{
					Text = "Columns not found.",
					FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
					HorizontalTextAlignment = TextAlignment.Center
				};
				l.HorizontalOptions = LayoutOptions.CenterAndExpand;
				return new WidgetContentView(l);
			}

			ViewModelType = App.Runtime.Objects.GetViewModel(object_type, "sublist");
			// The registered type needs a constructor taking (object type, parent type, parent id)
			// and must derive from SubList, or the cast throws.
			ViewModel = (CylaNix.ViewModels.Object.SubList)Activator.CreateInstance(ViewModelType, object_type, ParentType, ParentId);
			// Also the threshold for the "View more" link added below.
			ViewModel.RowCount = 5;

			WidgetContentView Content = new WidgetContentView();

			// The handlers go on the view model made in this call. Each one captures this call's
			// Content, so every rendered view updates itself.
			ViewModel.BeginLoading += (s, e) =>
			{
				Content.SetLoadingContent();
				objectList.Children.Clear();
			};

			ViewModel.FinishedLoading += (s, e) =>
			{
        		// View changes are posted to the main thread, where Xamarin.Forms requires them.
        		Device.BeginInvokeOnMainThread(() => {
					if (ViewModel.Objects.Count > 0)
					{
						objectList.Children.Clear();
						foreach (Model Model in ViewModel.Objects)
						{
							// Each row's view type comes from the registered ListViewModel and
							// must derive from ListItem. The foreach variable is captured per row,
							// so each tap opens its own model.
							Views.Object.ListItem ModelView = (Views.Object.ListItem)Activator.CreateInstance(App.Runtime.Objects.GetRegisteredObject(object_type).ListViewModel);
							ModelView.BindingContext = Model;

							TapGestureRecognizer t = new TapGestureRecognizer();
							t.Tapped += (se, er) =>
							{
								ObjectTap_Tapped(se, new ObjectTappedEventArgs { Model = Model });
							};

							ModelView.GestureRecognizers.Add(t);
							objectList.Children.Add(ModelView);
						}

						// Example: with Total 12 and RowCount 5 the link is added; with Total 5 it
						// is not.
						if (ViewModel.Total > ViewModel.RowCount)
						{
							ContentView m = new ContentView
							{
								VerticalOptions = LayoutOptions.Fill,
								HeightRequest = 60,
								Content = new StackLayout
								{
									Children =
									{
										new Label
										{
											Text = "View more " + App.Runtime.Objects.GetName(object_type, true, true).ToLower() + " >",
											Margin = 5
										}
									},
									HorizontalOptions = LayoutOptions.Center,
									VerticalOptions = LayoutOptions.End
								}
							};

							TapGestureRecognizer o = new TapGestureRecognizer();
							o.Tapped += (se, er) =>
							{
								// The link carries the parent object passed to Render, not a row,
								// so the sublist opens for that parent.
								More_Tapped(se, new ObjectTappedEventArgs { Model = Object });
							};

							m.GestureRecognizers.Add(o);
							objectList.Children.Add(m);
						}
					}
					else
					{
						objectList.Children.Add(new Label
						{
							Margin = 5,
							VerticalOptions = LayoutOptions.Center,
							HorizontalOptions = LayoutOptions.Center,
							Text = "No " + App.Runtime.Objects.GetName(object_type, true, true).ToLower() + " found."
						});
					}

				    Content.Content = objectList;
				});
			};

			ViewModel.ErrorLoading += (s, e) =>
			{
				Device.BeginInvokeOnMainThread(() => {
				    // Added without clearing, after whatever BeginLoading left in the list.
				    objectList.Children.Add(new Label
				    {
				        Margin = 5,
				        VerticalOptions = LayoutOptions.Center,
				        HorizontalOptions = LayoutOptions.Center,
				        Text = "Error loading " + App.Runtime.Objects.GetName(object_type, true, true).ToLower()
				    });

				    Content.Content = objectList;
				});
			};

			return Content;
		}

		protected virtual void More_Tapped(object sender, ObjectTappedEventArgs e)
		{
			// The registered sublist page type needs a constructor taking (object type,
			// capability, parent type, parent id).
			CylaNix.Pages.Object.SubList Page = (CylaNix.Pages.Object.SubList)Activator.CreateInstance(
				App.Runtime.Objects.GetPage(object_type, "sublist"),
				object_type, acl, e.Model.GetObjectType(), e.Model.id
			);

			OnOpenPage(sender, new Views.OpenPageArgs { Page = Page, AsModal = false });
		}

		protected virtual void ObjectTap_Tapped(object sender, ObjectTappedEventArgs e)
		{
			Type Page = App.Runtime.Objects.GetPage(object_type, "view");
			// Types registered with layouts open the layout view page instead of the plain view
			// page. Either page type needs a constructor taking the model.
			if (App.Runtime.Objects.GetRegisteredObject(object_type).hasLayouts)
			{
				Page = App.Runtime.Objects.GetPage(object_type, "layout_view");
			}

			ContentPage v = (ContentPage)Activator.CreateInstance(Page, e.Model);
			OnOpenPage(sender, new Views.OpenPageArgs { Page = v, AsModal = false });
		}

		public override void IsAppearing()
		{
			if (firstLoad)
			{
				this.ViewModel.LoadObjects.Execute(null);
				firstLoad = false;
			}
			else
			{
				this.ViewModel.RefreshObjects.Execute(null);
			}
		}
	}

	/// <summary>
	/// Carries the tapped row's model, or the parent object when the "View more" link is tapped.
	/// </summary>
	public class ObjectTappedEventArgs : EventArgs
	{
		public Model Model { get; set; }

		public ObjectTappedEventArgs() : base()
		{}
	}
}
