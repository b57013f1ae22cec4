/*
 * Extends List with a Key fixed at construction; the base constructor copies the given items into
 * the list.
 */
using System.Collections.Generic;

namespace SyraLix.Logic.Models
{
    public class KeyedList<TKey, TItem> : List<TItem>
    {
        public KeyedList(TKey key, IEnumerable<TItem> items) : base(items)
        {
            Key = key;
        }

        public TKey Key { get; protected set; }
    }
}
