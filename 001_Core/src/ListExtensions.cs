/*
 * Filters any non-generic sequence down to the elements of a given reference type, returning them
 * in a new list.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Extension methods for lists.
/// </summary>
public static class ListExtensions
{
    public static List<DerivedType> OfType<DerivedType>(this IEnumerable list)
        where DerivedType : class
    {
        List<DerivedType> result = new List<DerivedType>();

        foreach (System.Object element in list)
        {
            // A null element fails the is test and is skipped. The kept elements stay in their
            // original order.
            if (element is DerivedType)
            {
                result.Add(element as DerivedType);
            }
        }

        return result;
    }
}
