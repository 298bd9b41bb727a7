using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Maps.Plugins.Views
{
    /// <summary>
    /// extensions to the VisualTreeHelper class
    /// </summary>
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// Walks logical parents until it reaches an element that is a Visual or Visual3D, since
        /// VisualTreeHelper.GetParent accepts only those; if none exists, the last logical ancestor
        /// is returned.
        /// </summary>
        private static DependencyObject FindVisualTreeRoot(this DependencyObject d)
        {
            DependencyObject item = d;
            DependencyObject prevItem = d;
            while (item != null)
            {
                prevItem = item;
                bool isVisual = (item is Visual) || (item is Visual3D);
                if (isVisual) break;
                item = LogicalTreeHelper.GetParent(item);
            }

            return prevItem;
        }

        /// <summary>
        /// Gets the ancestor of the given DependendyObject of type T using the VisualTreeHelper.GetParent() method 
        /// </summary>
        /// <typeparam name="T">the required type</typeparam>
        /// <param name="d">the dependend object</param>
        /// <returns>the ancestor/null if no visual parent in tree</returns>
        public static T GetVisualAncestor<T>(this DependencyObject d) where T : class
        {
            // The search starts at the parent of the root, so d itself is never returned, even
            // when it is already of type T.
            DependencyObject root = FindVisualTreeRoot(d);
            var parent = VisualTreeHelper.GetParent(root);
            while (parent != null)
            {
                var ancestor = parent as T;
                if (ancestor != null)
                    return ancestor;
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
    }
}
