/*
 * Attached bool property that moves keyboard focus to an element when it becomes true, so a
 * binding can request focus. Setting false does nothing. Because a value that stays true raises no
 * change, focus is taken again only after the value goes back to false and then true.
 */
using System.Windows;

namespace Maps.Plugins.Views.Utilities
{
    public static class FocusExtension
    {
        public static bool GetIsFocused(DependencyObject element)
        {
            return (bool)element.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject element, bool value)
        {
            element.SetValue(IsFocusedProperty, value);
        }

        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(FocusExtension),
                new UIPropertyMetadata(false, OnIsFocusedPropertyChanged));

        private static void OnIsFocusedPropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
        {
            // The cast assumes the property is attached only to UIElements; any other object
            // throws InvalidCastException.
            var ctrl = (UIElement)element;

            if ((bool)e.NewValue)
            {
                ctrl.Focus();
            }
        }
    }
}
