using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.Dialogue
{
    /// <summary>
    /// Lets a List act as a queue so it can also be shuffled and cleared.
    /// </summary>
    public static class ListQueueExtensions
    {
        /// <summary>
        /// Adds an element to the back of the list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="newValue"></param>
        public static void Enqueue<T>(this List<T> list, T newValue)
        {
            list.Add(newValue);
        }

        /// <summary>
        /// Dequeues the first element and removes it in the list. Returns the default of the type if list is empty.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static T Dequeue<T>(this List<T> list)
        {

            // Returns the default on empty, so a null line reaching Process throws there.
            if (list.Count == 0) return default(T);

            T headValue = list[0];
            // RemoveAt(0) shifts every element, so each dequeue is O(n).
            list.RemoveAt(0);
            return headValue;
        }

        /// <summary>
        /// Returns the first element. Returns default of the type if list is empty.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <returns></returns>
        public static T Peek<T>(this List<T> list)
        {
            if (list.Count == 0) return default(T);

            return list[0];
        }

        /// <summary>
        /// A Fisher-Yates shuffle in place; Random.Range with ints excludes max, so index is in [i,
        /// max).
        /// </summary>
        public static void Shuffle<T>(this List<T> list)
        {
            int max = list.Count;
            for(int i = 0; i < max; i++)
            {
                //returns a random index from the list
                int index = Random.Range(i, max);
                //store the current element
                T temp = list[i];
                //replace the random index
                list[i] = list[index];
                list[index] = temp;
            }
        }

        /// <summary>
        /// Same shuffle on a copy, leaving the source list unchanged.
        /// </summary>
        public static List<T> GetShuffled<T>(this List<T> list)
        {
            List<T> listShuffle = new List<T>(list);
            int max = listShuffle.Count;
            for (int i = 0; i < max; i++)
            {
                //returns a random index from the list
                int index = Random.Range(i, max);
                //store the current element
                T temp = listShuffle[i];
                //replace the random index
                listShuffle[i] = listShuffle[index];
                listShuffle[index] = temp;
            }
            return listShuffle;
        }
    }
}
