// Stand-in for Telerik UI for WPF, written for this project: ChildrenOfType and ParentOfType,
// walks through the element tree.

using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace Telerik.Windows.Controls
{
    public static class ChildrenOfTypeExtensions
    {
        /// <summary>
        /// All the elements of type T below element in the visual tree, parents before their
        /// children.
        /// </summary>
        public static IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            if (element is not Visual && element is not Visual3D)
            {
                yield break;
            }

            int count = VisualTreeHelper.GetChildrenCount(element);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                if (child is T match)
                {
                    yield return match;
                }

                foreach (T descendant in child.ChildrenOfType<T>())
                {
                    yield return descendant;
                }
            }
        }
    }

    public static class ParentOfTypeExtensions
    {
        /// <summary>
        /// The nearest element of type T above element (the visual tree, else the logical one),
        /// or null.
        /// </summary>
        public static T? ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (DependencyObject? parent = GetParent(element); parent != null; parent = GetParent(parent))
            {
                if (parent is T match)
                {
                    return match;
                }
            }

            return null;
        }

        private static DependencyObject? GetParent(DependencyObject element)
        {
            DependencyObject? parent = element is Visual || element is Visual3D ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }
}
