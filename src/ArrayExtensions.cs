/*
 * Extension helpers for arrays and transforms: picking random elements with UnityEngine.Random,
 * building a new array of random picks, a linear equality search, and collecting a transform's
 * direct children. RandomArray uses RandomItem for each draw and Contains on the already filled
 * part to reject repeats.
 */
using UnityEngine;

public static class ArrayExtensions
{
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so the index lies in 0..Length-1.
    /// An empty array gives index 0, which throws IndexOutOfRangeException.
    /// </summary>
    public static T RandomItem<T>(this T[] array)
    {
        return array[Random.Range(0, array.Length)];
    }

    /// <summary>
    /// Picks are kept distinct only when count is smaller than the array length. Otherwise every
    /// slot is an independent draw and repeats can occur. For example, 3 from a 5-item array gives
    /// three different items, while 5 from 5 may repeat.
    /// </summary>
    public static T[] RandomArray<T>(this T[] array, int count)
    {
        T[] retArray = new T[count];
        for (int i = 0; i < count; i++)
        {
            if (count < array.Length)
            {
                T item = array.RandomItem();
                // Draws again until an item not among those picked so far comes up.
                while (retArray[..i].Contains(item))
                {
                    item = array.RandomItem();
                }
                retArray[i] = item;
            }
            else
            {
                retArray[i] = array.RandomItem();
            }
        }
        return retArray;
    }

    /// <summary>
    /// Works like the two-argument overload, except that canRepeat true skips the distinctness loop
    /// even when count is below the array length.
    /// </summary>
    public static T[] RandomArray<T>(this T[] array, int count, bool canRepeat)
    {
        T[] retArray = new T[count];
        for (int i = 0; i < count; i++)
        {
            if (count < array.Length)
            {
                T item = array.RandomItem();
                if (!canRepeat)
                {
                    while (retArray[..i].Contains(item))
                    {
                        item = array.RandomItem();
                    }
                }
                retArray[i] = item;
            }
            else
            {
                retArray[i] = array.RandomItem();
            }
        }
        return retArray;
    }

    /// <summary>
    /// Null elements are skipped, so searching for null always returns false. Other elements are
    /// compared with Equals.
    /// </summary>
    public static bool Contains<T>(this T[] array, T obj)
    {
        for (int i = 0; i < array.Length; i++)
        {
            if (array[i] != null && array[i].Equals(obj))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns only the direct children, in sibling order, and no deeper descendants.
    /// </summary>
    public static Transform[] Childs(this Transform transform)
    {
        Transform[] childs = new Transform[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {
            childs[i] = transform.GetChild(i);
        }
        return childs;
    }
}
