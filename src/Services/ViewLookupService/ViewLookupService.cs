using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Maps.Plugins.Interfaces.Services.ViewLookupService;
using Maps.Plugins.Views.Properties;

namespace Maps.Plugins.Views.Services.ViewLookupService
{
    /// <summary>
    ///     Implementation of the IViewLookupService interface.
    /// </summary>
    public class ViewLookupService : IViewLookupService
    {
        /// <summary>
        ///     The dictionary used to store the views (1.st) and the way they are instansiated.
        /// </summary>
        private readonly Dictionary<Type, Func<Control>> viewcreatorsByType = new Dictionary<Type, Func<Control>>();

        /// <summary>
        ///     The dictionary used to store the dialog views (1.st) and the way they are instansiated.
        /// </summary>
        private readonly Dictionary<Type, Func<Window>> dialogViewcreatorsByType = new Dictionary<Type, Func<Window>>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="ViewLookupService" /> class.
        /// </summary>
        public ViewLookupService()
        {
            Log.Trace("ViewLookupService initialized");
        }

        /// <summary>
        ///     Registers a view 
        /// </summary>
        /// <param name="viewCreator">Function that can create an instance of the view</param>
        public void RegisterView<T>(Func<Control> viewCreator)
        {
            Log.Trace($"Registering view for type {typeof(T)}");

            lock (viewcreatorsByType)
            {
                // Dictionary.Add throws ArgumentException when a view for the same type is already
                // registered, so each view model type can be registered only once.
                viewcreatorsByType.Add(typeof(T), viewCreator);
            }
        }

        /// <summary>
        ///     Returns a view instance based on the provided view model (viewmodel type registered by RegisterView
        /// </summary>
        /// <param name="viewModel">viewmodel used as input to find type/view</param>
        /// <returns>null or the appropiate view</returns>
        public Control GetView(object viewModel)
        {
            // The lock is re-entrant, so taking it again inside GetView(Type) on the same thread
            // does not deadlock.
            lock (viewcreatorsByType)
            {
                // viewModel must not be null, or GetType throws NullReferenceException.
                var viewModelType = viewModel.GetType();

                return GetView(viewModelType);
            }
        }

        /// <summary>
        ///     Gets a view based on the type
        /// </summary>
        /// <param name="type">type of view or an implementation of the type</param>
        /// <returns>null or the matching view</returns>
        public Control GetView(Type type)
        {
            lock (viewcreatorsByType)
            {
                Log.Trace($"Creating view for type {type}");

                // An exact match is checked first, so a view registered for the concrete type
                // always beats one registered for a base type or interface.
                if (viewcreatorsByType.ContainsKey(type))
                {
                    // The view for the type was registered - simply use this view
                    return viewcreatorsByType[type]();
                }
                // Keys are checked in dictionary enumeration order, so when several registered
                // base types match, the first one found wins, not the closest base type.
                if (viewcreatorsByType.Keys.Any(i => i.IsAssignableFrom(type)))
                {
                    // A view was registered for a base-class - the input type could be an
                    // implementation of this type - e.g. we are using the WebStreamLayer type
                    // but not all WMSLayers. This implementation will be found through this function.
                    var viewType = viewcreatorsByType.Keys.First(i => i.IsAssignableFrom(type));

                    Log.Trace($"View for type {type} that was registered for type {viewType}");

                    // The creator runs inside the lock, so a creator that registers another view
                    // on a different thread would block until it returns.
                    return viewcreatorsByType[viewType]();
                }

                Log.Trace($"View for type {type} not found");

                // View not found - but perhaps we want unregistered views - e.g.
                // two dropdownlistviews with different datatemplates - used as input.
                return null;
            }
        }

        /// <summary>
        ///     Registers a dialog view 
        /// </summary>
        /// <param name="viewCreator">Function that can create an instance of the view</param>
        public void RegisterDialogView<T>(Func<Window> viewCreator)
        {
            Log.Trace($"Registering dialog view for type {typeof(T)}");

            lock (dialogViewcreatorsByType)
            {
                // Dialog registrations are kept apart from plain views, so the same view model
                // type may have both a Control view and a Window view.
                dialogViewcreatorsByType.Add(typeof(T), viewCreator);
            }
        }

        /// <summary>
        ///     Returns a dialog view instance based on the provided view model (viewmodel type registered by RegisterDialogView
        /// </summary>
        /// <param name="viewModel">viewmodel used as input to find type/view</param>
        /// <returns>null or the appropiate view</returns>
        public Window GetDialogView(object viewModel)
        {
            lock (dialogViewcreatorsByType)
            {
                // viewModel must not be null, or GetType throws NullReferenceException.
                var type = viewModel.GetType();

                Log.Trace($"Creating dialog view for type {type}");
                if (dialogViewcreatorsByType.ContainsKey(type))
                {
                    // The view for the type was registered - simply use this view
                    return dialogViewcreatorsByType[type]();
                }
                // Like GetView, this falls back to the first registered base type in enumeration
                // order when there is no exact match.
                if (dialogViewcreatorsByType.Keys.Any(i => i.IsAssignableFrom(type)))
                {
                    // A view was registered for a base-class - the input type could be an
                    // implementation of this type - e.g. we are using the WebStreamLayer type
                    // but not all WMSLayers. This implementation will be found through this function.
                    var viewType = dialogViewcreatorsByType.Keys.First(i => i.IsAssignableFrom(type));

                    Log.Trace($"Dialog view for type {type} that was registered for type {viewType}");

                    return dialogViewcreatorsByType[viewType]();
                }

                Log.Trace($"Dialog view for type {type} not found");

                // View not found - but perhaps we want unregistered views - e.g.
                // two dropdownlistviews with different datatemplates - used as input.

                return null;
            }
        }
    }
}
