using System.Collections.Generic;

namespace BrabeRa.CC
{
    /// <summary>
    /// Lets a List act as a stack whose top is the end of the list.
    /// </summary>
    public static class ListStackExtensions
    {
        /// <summary>
        /// Adds an element to the top of the stack.
        /// </summary>
        public static void Push<T>(this List<T> list, T newValue)
        {
            list.Add(newValue);
        }

        /// <summary>
        /// Returns the top element. Returns default of the type if list is empty.
        /// </summary>
        public static T Peek<T>(this List<T> list)
        {
            if (list.Count == 0) return default(T);

            return list[list.Count - 1];
        }

        /// <summary>
        /// Removes the last occurrence of the element.
        /// </summary>
        public static void RemoveLast<T>(this List<T> list, T value)
        {
            int index = list.LastIndexOf(value);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
        }
    }
}
