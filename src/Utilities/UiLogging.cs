/*
 * Logs user interaction to the UI log target: value changes pushed through bindings, and commands
 * run by buttons and menu items. Setting UiLogging's IsBindingNotifyingSourceUpdate to true
 * replaces each supported binding on a text box, combo box, toggle button or menu item with a copy
 * that has NotifyOnSourceUpdated on, so SourceUpdated fires. UiLog.HandleUserInput takes such an
 * event's arguments, reads the same control's binding expressions again and writes one line per
 * expression. IsCommandNotifying hooks Click on a Button or MenuItem, which UiLog turns into a
 * line with the bound command path and its parameter. Every log write looks up the logging service
 * again.
 */
using Maps.Common.Services;
using Maps.Common.Services.Logging;
using Maps.Plugins.Interfaces.Logging;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Maps.Plugins.Views.Utilities
{
    /// <summary>
    /// Attached properties which make it possible to log a binding's source updates which normally do not happen due to WPFs
    /// performance optimizations.
    /// </summary>
    /// <remarks>
    /// http://www.codeproject.com/Articles/27608/Bindings-with-Delay-Updating-Binding-Sources-Explicitly
    /// </remarks>
    public static class UiLogging
    {
        /// <summary>
        /// Ensures cloning of a binding does not throw when xaml specifies source such as local:static class 
        /// </summary>
        /// <remarks>
        /// http://stackoverflow.com/questions/5296396/wpf-xaml-binding-sourcenull?rq=1
        /// </remarks>
        public static readonly DependencyProperty IsBindingNotifyingSourceUpdateProperty =
            DependencyProperty.RegisterAttached("IsBindingNotifyingSourceUpdate",
                typeof(bool),
                typeof(UiLogging),
                new UIPropertyMetadata(false, OnIsBindingNotifyingSourceUpdate));

        public static bool GetIsBindingNotifyingSourceUpdate(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsBindingNotifyingSourceUpdateProperty);
        }

        public static void SetIsBindingNotifyingSourceUpdate(DependencyObject obj, bool value)
        {
            obj.SetValue(IsBindingNotifyingSourceUpdateProperty, value);
        }

        private static void OnIsBindingNotifyingSourceUpdate(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true acts; setting false later leaves the cloned bindings, with
            // notification on, in place.
            if ((bool)e.NewValue)
            {
                // Unsupported control types throw ArgumentException here, during the property
                // change.
                List<BindingExpression> list = GetBindingExpression(sender);

                foreach (var expression in list)
                {
                    if (expression == null) continue;

                    Binding oldBinding = expression.ParentBinding;
                    // A Binding in use cannot be modified, so notification is switched on in a
                    // fresh copy instead of the existing one.
                    Binding newBinding = CloneBinding(oldBinding); //Note that Source can be null there.
                    // e.NewValue is always true inside this branch.
                    newBinding.NotifyOnSourceUpdated = (bool)e.NewValue; //This is what sends the message for the getter.

                    var targetObject = expression.Target;
                    DependencyProperty targetProperty = expression.TargetProperty;

                    // Clearing first detaches the old expression, and SetBinding then builds a new
                    // expression from the copy.
                    BindingOperations.ClearBinding(targetObject, targetProperty);
                    BindingOperations.SetBinding(targetObject, targetProperty, newBinding);
                }
            }
        }

        /// <summary>
        /// Logs the command of a button or menu item when it is clicked
        /// </summary>
        public static readonly DependencyProperty IsCommandNotifyingProperty =
            DependencyProperty.RegisterAttached("IsCommandNotifying",
                typeof(bool),
                typeof(UiLogging),
                new UIPropertyMetadata(false, OnIsCommandNotifyingUpdate));

        public static bool GetIsCommandNotifying(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCommandNotifyingProperty);
        }

        public static void SetIsCommandNotifying(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCommandNotifyingProperty, value);
        }

        private static void OnIsCommandNotifyingUpdate(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Only Button and MenuItem are hooked; a ToggleButton or any other control is
                // ignored silently.
                Button button = sender as Button;
                if (button != null)
                {
                    // The handler is never removed: setting false leaves it attached, and each
                    // later change back to true adds one more subscription.
                    button.Click += new RoutedEventHandler(Tb_Click);
                }
                else
                {
                    MenuItem menuItem = sender as MenuItem;
                    if (menuItem != null)
                    {
                        menuItem.Click += new RoutedEventHandler(Mi_Click);
                    }
                }
            }
        }

        /// <summary>
        /// Matches by runtime type, so subclasses such as CheckBox match the ToggleButton branch.
        /// Only non-null expressions are returned, so a supported control with no bindings gives an
        /// empty list. Any other type throws.
        /// </summary>
        public static List<BindingExpression> GetBindingExpression(object sender)
        {
            var list = new List<BindingExpression>();

            var textbox = sender as TextBox;

            if (textbox != null)
            {
                AddIfNotNull(list, textbox.GetBindingExpression(TextBox.TextProperty));
                return list;
            }

            var comboBox = sender as ComboBox;

            if (comboBox != null)
            {
                // A combo box can give up to three expressions, so one selection may produce
                // several log lines.
                AddIfNotNull(list, comboBox.GetBindingExpression(ComboBox.TextProperty));
                AddIfNotNull(list, comboBox.GetBindingExpression(Selector.SelectedItemProperty));
                AddIfNotNull(list, comboBox.GetBindingExpression(Selector.SelectedValueProperty));
                return list;
            }

            var toggleButton = sender as ToggleButton;

            if (toggleButton != null)
            {
                AddIfNotNull(list, toggleButton.GetBindingExpression(ToggleButton.IsCheckedProperty));
                return list;
            }

            var mi = sender as MenuItem;

            if (mi != null)
            {
                AddIfNotNull(list, mi.GetBindingExpression(MenuItem.IsCheckedProperty));

                return list;
            }

            throw new ArgumentException("Unknown control type linked to textBox_KeyDown");
        }

        public static void Tb_Click(object sender, RoutedEventArgs e)
        {
            // Public so that it can be attached as a click handler; it only forwards the event
            // arguments to UiLog.
            UiLog.LogButtonCommand(e);
        }

        public static void Mi_Click(object sender, RoutedEventArgs e)
        {
            UiLog.LogMenuItemCommand(e);
        }

        private static void AddIfNotNull(List<BindingExpression> list, BindingExpression expression)
        {
            if (expression != null)
            {
                list.Add(expression);
            }
        }

        /// <summary>
        /// Copies every setting, validation rules included, except the source, since a Binding may
        /// carry only one of Source, ElementName and RelativeSource and setting two throws; the
        /// first one that is set wins.
        /// </summary>
        private static Binding CloneBinding(Binding oldBinding)
        {
            var newBinding = new Binding
            {
                AsyncState = oldBinding.AsyncState,
                BindingGroupName = oldBinding.BindingGroupName,
                BindsDirectlyToSource = oldBinding.BindsDirectlyToSource,
                Converter = oldBinding.Converter,
                ConverterCulture = oldBinding.ConverterCulture,
                ConverterParameter = oldBinding.ConverterParameter,
                Delay = oldBinding.Delay,
                FallbackValue = oldBinding.FallbackValue,
                IsAsync = oldBinding.IsAsync,
                Mode = oldBinding.Mode,
                NotifyOnSourceUpdated = oldBinding.NotifyOnSourceUpdated,
                NotifyOnTargetUpdated = oldBinding.NotifyOnTargetUpdated,
                NotifyOnValidationError = oldBinding.NotifyOnValidationError,
                Path = oldBinding.Path,
                StringFormat = oldBinding.StringFormat,
                TargetNullValue = oldBinding.TargetNullValue,
                UpdateSourceExceptionFilter = oldBinding.UpdateSourceExceptionFilter,
                UpdateSourceTrigger = oldBinding.UpdateSourceTrigger,
                ValidatesOnDataErrors = oldBinding.ValidatesOnDataErrors,
                ValidatesOnExceptions = oldBinding.ValidatesOnExceptions,
                ValidatesOnNotifyDataErrors = oldBinding.ValidatesOnNotifyDataErrors,
                XPath = oldBinding.XPath,
            };
            // ValidationRules cannot be assigned, so its rules are added one by one, and the copy
            // shares the same rule instances.
            foreach (var rule in oldBinding.ValidationRules)
            {
                newBinding.ValidationRules.Add(rule);
            }
            // When all three are unset, the copy has no explicit source either, just like the
            // original.
            if (oldBinding.Source != null)
            {
                newBinding.Source = oldBinding.Source;
            }
            else if (oldBinding.ElementName != null)
            {
                newBinding.ElementName = oldBinding.ElementName;
            }
            else if (oldBinding.RelativeSource != null)
            {
                newBinding.RelativeSource = oldBinding.RelativeSource;
            }
            return newBinding;
        }
    }

    public static class UiLog
    {
        /// <summary>
        /// Resolved on every access, so the service is fetched when a line is logged rather than
        /// when the type loads.
        /// </summary>
        private static IAdapterLoggingService uiLoggingService => MapsServices
            .GetService<IAdapterLoggingService>();

        public static void LogUiAction(string logMessage, string originator)
        {
            uiLoggingService.LogInfo(logMessage, originator, LogTarget.UI);
        }

        public static void LogUiError(string logMessage, string originator)
        {
            uiLoggingService.LogError(logMessage, originator, null, LogTarget.UI);
        }

        /// <summary>
        /// Both originator and userFriendlyName live outside the loop, so a layer name or friendly
        /// name found for one expression is also used for the expressions after it.
        /// </summary>
        public static void HandleUserInput(DataTransferEventArgs e, string originator)
        {
            List<BindingExpression> list = UiLogging.GetBindingExpression(e.OriginalSource);

            string userFriendlyName = null;

            foreach (var expression in list)
            {
                object newValue = null;

                try
                {
                    var layerDependant = expression.DataItem as ILayerDependant;

                    if (layerDependant != null)
                    {
                        originator = layerDependant.GetCurrentLayerName();
                    }

                    var itemName = expression.DataItem as ICollectionItem;

                    if (itemName != null)
                    {
                        userFriendlyName = itemName.GetUserFriendlyName();
                    }

                    // A Text binding logs the value shown in the control. Other properties log the
                    // source property after the update, read by reflection on
                    // ResolvedSourcePropertyName. A failed property lookup throws, and the catch
                    // below logs that.
                    if (expression.TargetProperty.Name == "Text")
                    {
                        newValue = expression.Target.GetValue(expression.TargetProperty);
                    }
                    else
                    {
                        newValue = expression.ResolvedSource.GetType().GetProperty(expression.ResolvedSourcePropertyName)
                            .GetValue(expression.ResolvedSource);

                        if (newValue != null)
                        {
                            var newValueType = newValue.GetType();

                            var combobox = e.OriginalSource as ComboBox;

                            // Example: SelectedItem is bound to an object and DisplayMemberPath is
                            // "Name" with no SelectedValuePath. Then the Name of that object is
                            // logged. With a SelectedValuePath set, the source holds the selected
                            // value, so the name is read from SelectedItem instead. Enums keep
                            // their own text.
                            if (combobox != null &&
                                !string.IsNullOrEmpty(combobox.DisplayMemberPath) &&
                                newValueType.IsEnum == false) //separate enum handling
                            {
                                if (string.IsNullOrEmpty(combobox.SelectedValuePath))
                                {
                                    newValue = newValueType
                                        .GetProperty(combobox.DisplayMemberPath).GetValue(newValue);
                                }
                                else if (combobox.SelectedItem != null)
                                {
                                    newValue = combobox.SelectedItem.GetType().GetProperty(combobox.DisplayMemberPath)
                                        .GetValue(combobox.SelectedItem);
                                }
                                else
                                {
                                    // Returns from the whole method, so no later expression of
                                    // this control is logged.
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // A null source value is logged as the literal text null.
                            newValue = "null";
                        }
                    }

                    if (!string.IsNullOrEmpty(userFriendlyName))
                    {
                        // Example: friendly name "Layer A", path "Opacity" and value 0.5 give
                        // "[Layer A] Opacity=0.5", followed by the data item's ToString in
                        // brackets.
                        LogUiAction($"[{userFriendlyName}] {expression.ParentBinding.Path.Path}={newValue} [{expression.DataItem}]",
                            originator);
                    }
                    else
                    {
                        LogUiAction($"{expression.ParentBinding.Path.Path}={newValue} [{expression.DataItem}]", originator);
                    }
                }
                catch (Exception ex)
                {
                    // The catch logs the exception and then the line as an error, with newValue
                    // null if the failure came before it was set. The inner try keeps a failure
                    // while building that line from leaving the handler.
                    try
                    {
                        LogUiError(ex.ToString(), originator);

                        if (!string.IsNullOrEmpty(userFriendlyName))
                        {
                            LogUiError($"[{userFriendlyName}] {expression.ParentBinding.Path.Path}={newValue} [{expression.DataItem}]",
                                originator);
                        }
                        else
                        {
                            LogUiError($"{expression.ParentBinding.Path.Path}={newValue} [{expression.DataItem}]", originator);
                        }
                    }
                    catch (Exception e2)
                    {
                        LogUiError(e2.ToString(), originator);
                    }
                }
            }
        }

        public static void LogButtonCommand(RoutedEventArgs e)
        {
            // A click on a button without a Command is not logged. The friendly name defaults to
            // the Content only when the Content is a string.
            if (((Button)e.OriginalSource).Command != null)
            {
                var originator = "UI";
                var userFriendlyName = ((Button)e.OriginalSource).Content as string;
                try
                {
                    BindingExpression be = ((Button)e.OriginalSource).GetBindingExpression(ButtonBase.CommandProperty);
                    BindingExpression be2 = ((Button)e.OriginalSource).GetBindingExpression(ButtonBase.CommandParameterProperty);

                    // Passing by ref lets LogCommand's layer name reach the catch below when the
                    // failure comes after the name is set.
                    LogCommand(ref originator, ref userFriendlyName, be, be2);
                }
                catch (Exception ex)
                {
                    LogUiError(ex.ToString(), originator);
                }
            }
        }

        public static void LogMenuItemCommand(RoutedEventArgs e)
        {
            // The same flow as for buttons, but the friendly name comes from the Header when it is
            // a string.
            if (((MenuItem)e.OriginalSource).Command != null)
            {
                var originator = "UI";
                var userFriendlyName = ((MenuItem)e.OriginalSource).Header as string;
                try
                {
                    BindingExpression be = ((MenuItem)e.OriginalSource).GetBindingExpression(MenuItem.CommandProperty);
                    BindingExpression be2 = ((MenuItem)e.OriginalSource).GetBindingExpression(MenuItem.CommandParameterProperty);

                    LogCommand(ref originator, ref userFriendlyName, be, be2);
                }
                catch (Exception ex)
                {
                    LogUiError(ex.ToString(), originator);
                }
            }
        }

        private static void LogCommand(ref string originator, ref string userFriendlyName, BindingExpression be,
            BindingExpression be2)
        {
            // be must be non-null. A Command set without a binding leaves it null, and the
            // exception raised here is logged by the caller's catch.
            var layerDependant = be.ResolvedSource as ILayerDependant;
            if (layerDependant != null)
            {
                originator = layerDependant.GetCurrentLayerName();
            }

            var itemName = be.ResolvedSource as ICollectionItem;
            if (itemName != null)
            {
                userFriendlyName = itemName.GetUserFriendlyName();
            }

            if (!string.IsNullOrEmpty(userFriendlyName))
            {
                LogUiAction(
                    $"[{userFriendlyName}] Command={be.ParentBinding.Path.Path}, Parameter={be2?.ResolvedSource ?? " "} [{be.ResolvedSource}]",
                    originator);
            }
            else
            {
                LogUiAction(
                    $"Command={be.ParentBinding.Path.Path}, Parameter={be2?.ResolvedSource ?? " "} [{be.ResolvedSource}]",
                    originator);
            }
        }

        /// <summary>
        /// For commands run from code: no friendly-name lookup, and the parameter is logged through
        /// its ToString.
        /// </summary>
        public static void LogCommand(string commandName, object commandParameter, object source)
        {
            var originator = "UI";
            if (source is ILayerDependant layerDependant)
            {
                originator = layerDependant.GetCurrentLayerName();
            }

            LogUiAction($"Command={commandName}, Parameter={commandParameter?.ToString() ?? " "} [{source}]",
                originator);
        }
    }
}
