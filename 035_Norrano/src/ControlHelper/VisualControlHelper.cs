/*
 * Searches the WPF visual tree below an element for descendants of a requested Visual type.
 * GetVisualChild returns the first match found depth-first. GetVisualChildCollection gathers
 * matches into a new list through a private recursive overload that shares that list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Norrano.ControlHelper
{
    public static class VisualControlHelper
    {
        /// <summary>
        /// Each child is tested before its own subtree is searched. The result is null when the
        /// parent has no children or nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    // This descends into a child that does not match, so a match deep inside an
                    // earlier child wins over a direct match in a later child.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        public static List<T> GetVisualChildCollection<T>(object parent) where T : Visual
        {
            List<T> visualCollection = new List<T>();
            GetVisualChildCollection<T>(parent as DependencyObject, visualCollection);
            return visualCollection;
        }

        private static void GetVisualChildCollection<T>(DependencyObject parent, List<T> visualCollection) where T : Visual
        {
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                // The search does not descend into a matching child, so matches nested inside
                // another match are not collected.
                if (child is T)
                {
                    visualCollection.Add(child as T);
                }
                else if (child != null)
                {
                    GetVisualChildCollection(child, visualCollection);
                }
            }
        }
    }
}
