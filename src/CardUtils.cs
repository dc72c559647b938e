/*
 * Shuffles a list in place, walking from the last index down and swapping each slot with an index
 * drawn by rng.Next(i + 1).
 */
using System.Collections.Generic;

public static class CardUtils
{
    public static void Shuffle<T>(this IList<T> list, RandGen rng)
    {
        int n = list.Count;

        for (int i = n - 1; i >= 1; i--)
        {
            int k = rng.Next(i + 1);

            T value = list[k];
            list[k] = list[i];
            list[i] = value;
        }
    }
}
