using System.Windows;
using System.Windows.Controls;
using Maps.Common.Services;
using Maps.Plugins.Interfaces.Services.ViewLookupService;

namespace Maps.Plugins.Views.Controls
{
    /// <summary>
    /// A <see cref="ContentControl"/> render the view found for its
    /// view model by means of the <see cref="IViewLookupService"/>.
    /// </summary>
    public class ViewSelector : ContentControl
    {
        /// <summary>
        /// The <see cref="ContextProperty"/> dependency property's name.
        /// </summary>
        public static readonly DependencyProperty ContextProperty = DependencyProperty.Register(
            "Context",
            typeof(string),
            typeof(ViewSelector),
            new PropertyMetadata(string.Empty, ContextChanged)
        );

        /// <summary>
        /// The <see cref="ViewModelProperty"/> dependency property's name.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(object),
            typeof(ViewSelector),
            new PropertyMetadata(null, ViewModelPropertyChangedCallback)
        );

        /// <summary>
        /// Resolved on each access, so it follows whatever the service registry currently holds.
        /// </summary>
        private IViewLookupService viewService
        {
            get { return MapsServices.GetService<IViewLookupService>(); }
        }

        /// <summary>
        /// Gets or sets the context.
        /// </summary>
        /// <value>
        /// The context.
        /// </value>
        public string Context
        {
            get { return (string)GetValue(ContextProperty); }
            set { SetValue(ContextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the view model.
        /// </summary>
        /// <value>
        /// The view model.
        /// </value>
        public object ViewModel
        {
            get { return GetValue(ViewModelProperty); }
            set { SetValue(ViewModelProperty, value); }
        }

        /// <summary>
        /// Context is not passed to the lookup. A change only refreshes the content, and that
        /// refresh does nothing while content already exists.
        /// </summary>
        private static void ContextChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var viewSelector = (ViewSelector)dependencyObject;
            viewSelector.SetNewContent();
        }

        private static void ViewModelPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var viewSelector = (ViewSelector)dependencyObject;
            // Another view model needs its own view, so the old view is dropped first.
            viewSelector.ClearContent();
            viewSelector.SetNewContent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewSelector"/> class.
        /// </summary>
        public ViewSelector()
        {
            // Content is rebuilt on load and dropped on unload, so a reloaded view gets a new view
            // instance.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }

        private void OnUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ClearContent();
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            SetNewContent();
        }

        private void ClearContent()
        {
            this.Content = null;
        }

        private void SetNewContent()
        {
            if (this.ViewModel != null)
            {
                // Existing content is kept; a ViewModel change has already cleared it.
                if (Content == null)
                {
                    var view = viewService.GetView(ViewModel);
                    if (view != null)
                    {
                        // The lookup may return no view. Then Content stays null and the next call
                        // tries the lookup again.
                        view.DataContext = ViewModel;
                    }

                    Content = view;
                }
            }
            else
            {
                ClearContent();
            }
        }
    }
}
