using System.Windows;
using System.Windows.Media;

namespace Maps.Plugins.Views
{
  public static class UiChildFinderExt
  {
    /// <summary>
    /// Depth-first search for the first descendant whose type matches exactly, optionally by Name;
    /// subclasses do not match, and a matching type with another name ends that branch without
    /// searching its children.
    /// </summary>
    public static DependencyObject FindChild(this DependencyObject reference, string childName, System.Type childType)
    {
      DependencyObject foundChild = null;

      if (reference != null)
      {
        int childrenCount = VisualTreeHelper.GetChildrenCount(reference);
        for (int i = 0; i < childrenCount; i++)
        {
          var child = VisualTreeHelper.GetChild(reference, i);
          // If the child is not of the request child type child
          if (child.GetType() != childType)
          {
            // recursively drill down the tree
            foundChild = FindChild(child, childName, childType);

            // If the child is found, break.
            if (foundChild != null)
            {
              break;
            }
          }
          else
          {
            // If the child's name is set for search
            if (!string.IsNullOrEmpty(childName))
            {
              var frameworkElement = child as FrameworkElement;
              // if the child's name is of the request name
              if (frameworkElement != null && frameworkElement.Name == childName)
              {
                // child element found.
                foundChild = child;
                break;
              }
            }
            else
            {
              // child element found.
              foundChild = child;
              break;
            }
          }
        }
      }

      return foundChild;
    }

    /// <summary>
    /// Generic version that matches T or any subclass; a typed child with the wrong name is skipped
    /// and its children are not searched.
    /// </summary>
    public static T FindChild<T>(this DependencyObject parent, string childName)
       where T : DependencyObject
    {
      // Confirm parent is valid.
      if (parent == null)
      {
        return null;
      }
      T foundChild = null;

      int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
      for (int i = 0; i < childrenCount; i++)
      {
        DependencyObject child = VisualTreeHelper.GetChild(parent, i);
        // is the child of Type T1?
        var typedChild = child as T;
        if (typedChild == null)
        {
          // recursively drill down the tree
          foundChild = FindChild<T>(child, childName);

          // If the child is found, break.
          if (foundChild != null)
          {
            break;
          }
        }
        else
        {
          // If the child's name is set for search
          if (!string.IsNullOrEmpty(childName))
          {
            var frameworkElement = child as FrameworkElement;
            // if the child's name is of the request name
            if (frameworkElement == null || frameworkElement.Name != childName)
            {
              continue;
            }
            // child element found.
            foundChild = (T)child;
            break;
          }
          else
          {
            // child element found.
            foundChild = (T)child;
            break;
          }
        }
      }

      return foundChild;
    }
  }
}
