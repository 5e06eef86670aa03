using System;
using UnityEngine;

public static class ArrayHelper
{

    public static T AddArrayElement<T>(ref T[] array) where T : new()
    {
        return AddArrayElement<T>(ref array, new T());
    }

    /// <summary>
    /// Replaces array with a copy one longer that ends in elToAdd. A null array becomes a
    /// one-element array. Returns elToAdd.
    /// </summary>
    public static T AddArrayElement<T>(ref T[] array, T elToAdd)
    {

        if (array == null)
        {
            array = new T[1];
            array[0] = elToAdd;

            return elToAdd;
        }

        T[] clone = new T[array.Length + 1];
        array.CopyTo(clone, 0);

        clone[array.Length] = elToAdd;
        array = clone;

        return elToAdd;
    }

    /// <summary>
    /// An out-of-range index only logs a warning and leaves array untouched. Otherwise array
    /// becomes a new copy without that element, keeping the order.
    /// </summary>
    public static void DeleteArrayElement<T>(ref T[] array, int index)
    {

        if (index >= array.Length || index < 0)
        {
            Debug.LogWarning("no array element exists with index " + index);
            return;
        }

        T[] clone = new T[array.Length - 1];

        int i = 0;
        for (; i < index; i++)
        {
            clone[i] = array[i];
        }

        i = index + 1;
        for (; i < array.Length; i++)
        {
            clone[i - 1] = array[i];
        }

        array = clone;
    }
}
