/*
 * Array helpers: AddLast returns a new array one longer with the item at the end, leaving the
 * input unchanged.
 */
using System;

namespace Assets.utils
{
    public static class ArrayUtils
    {
        public static T[] AddLast<T>(T[] array, T item)
        {
            var result = new T[array.Length + 1];
            Array.Copy(array, result, array.Length);
            result[array.Length] = item;
            return result;
        }

        /// <summary>
        /// Rotates in place by one: [a, b, c] becomes [b, c, a]; Array.Copy handles the overlapping
        /// range.
        /// </summary>
        public static void ShiftLeft<T>(T[] array)
        {
            if (array.Length == 0)
                return;
            var first = array[0];
            Array.Copy(array, 1, array, 0, array.Length - 1);
            array[array.Length - 1] = first;
        }
    }
}
