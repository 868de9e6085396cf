/*
 * Finds the first item that matches the predicate and yields exactly three values: the item before
 * it, the match, and the item after it, with default(T) for any missing neighbour. The public
 * method checks its arguments and then hands off to a separate iterator, so a null argument throws
 * at the call and not on first enumeration.
 */
using System;
using System.Collections.Generic;

namespace Zendeza.Framework.Utility
{
    public static class ListExtension
    {
        public static IEnumerable<T> FindSandwichedItem<T>(this IEnumerable<T> items, Predicate<T> matchFilling)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            if (matchFilling == null)
            {
                throw new ArgumentNullException("matchFilling");
            }
            return FindSandwichedItemImpl(items, matchFilling);
        }
        
        private static IEnumerable<T> FindSandwichedItemImpl<T>(IEnumerable<T> items, Predicate<T> matchFilling)
        {
            using (var enumerator = items.GetEnumerator())
            {
                T filledValue = default(T);
                while (enumerator.MoveNext())
                {
                    var item = enumerator.Current;
                    if (matchFilling(item))
                    {
                        // This is default(T) when the match is the first item, so [1,2,3] matched
                        // on 1 yields default, 1, 2.
                        yield return filledValue;
                        
                        yield return item;
                        
                        if (enumerator.MoveNext())
                        {
                            yield return enumerator.Current;
                        }
                        else
                        {
                            yield return default(T);
                        }
                        
                        // Only the first match is used, and later matches are ignored.
                        yield break;
                    }
                    filledValue = item;
                }
            }

            // With no match or an empty sequence, the result is three defaults, so callers always
            // get three values.
            yield return default(T);
            yield return default(T);
            yield return default(T);
        }
    }
}
