using System.Diagnostics;
using System.Windows;
using System.Windows.Media;

namespace DalbeBex.Controls.Visual.TreeHelper
{
  /// <summary>
  /// FindChild searches downward. The other methods walk upward starting from the parent, so they
  /// never return the element itself.
  /// </summary>
  public class KVisualTreeHelper
  {
    /// <summary>
    /// Finds FirstOrDefault child with matching name
    /// </summary>
    /// <typeparam name="T"> type of child</typeparam>
    /// <param name="parent">DependencyObject in which children we search</param>
    /// <param name="childName">Name of child</param>
    /// <returns>FirstOrDefault child which is in parent children connection</returns>
    public static T FindChild<T>(DependencyObject parent, string childName) where T : DependencyObject
    {
      // Confirm parent is valid.
      if (parent == null) return null;

      T foundChild = null;


      // Depth-first over the visual tree only. With a null or empty name, the first T reached is
      // returned.
      int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
      for (int i = 0; i < childrenCount; i++)
      {
        // Only FrameworkElements carry a Name, so other T types never match a named search.
        var child = VisualTreeHelper.GetChild(parent, i);
        // If the child is not of the request child type child
        if (child is not T childType)
        {
          // recursively drill down the tree
          foundChild = FindChild<T>(child, childName);

          // If the child is found, break so we do not overwrite the found child. 
          if (foundChild != null) break;
        }
        else if (!string.IsNullOrEmpty(childName))
        {
          // If the child's name is set for search
          if ((child as FrameworkElement)?.Name == childName)
          {
            // if the child's name is of the request name
            foundChild = (T)child;
            break;
          }

          // recursively drill down the non-matching child's subtree
          foundChild = FindChild<T>(child, childName);
          if (foundChild != null) break;
        }
        else
        {
          // child element found.
          foundChild = (T)child;
          break;
        }
      }

      return foundChild;
    }

    /// <summary>
    /// Finds first visual ancestor with type T or returns null. (Visual Elements only)
    /// </summary>
    public static T FindParent<T>(DependencyObject child) where T : DependencyObject
    {
      // Checked in debug builds only.
      Debug.Assert(child != null);
      var parentDependencyObject = VisualTreeHelper.GetParent(child);

      if (parentDependencyObject == null) return null;

      if (parentDependencyObject is T parent) return parent;

      return FindParent<T>(parentDependencyObject);
    }

    public static T GetLogicalParent<T>(DependencyObject p_oElement) where T : DependencyObject
    {
      DependencyObject l_oParent = p_oElement;
      var type = typeof(T);
      // Logical tree only. A match is the exact type or a subclass. Null is returned once the root
      // is passed.
      do
      {
        l_oParent = LogicalTreeHelper.GetParent(l_oParent);
      } while (l_oParent != null && l_oParent.GetType() != type && !l_oParent.GetType().IsSubclassOf(type));
      return l_oParent as T;
    }


    /// <summary>
    /// Finds first ancestor of specified type (visual or logical).
    /// </summary>
    public static T FindAncestor<T>(DependencyObject dependencyObject) where T : DependencyObject
    {
      while (true)
      {
        if (dependencyObject == null) return null;

        // The logical parent is used only when the visual parent is null.
        var parent = VisualTreeHelper.GetParent(dependencyObject) ??
                     LogicalTreeHelper.GetParent(dependencyObject);

        T ancestor = parent as T;
        if (ancestor != null) return ancestor;

        dependencyObject = parent;
      }
    }
  }
}
