/*
 * Formats large numbers with unit suffixes and picks a random item from a collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utils
{
    /// <summary>
    /// Index n is the suffix for 1000 to the power n: blank, K, M, B, T, then AA to ZZ in order.
    /// </summary>
    public static string[] numberSymbols = GetCombineSymbols();
    
    public static string[] GetCombineSymbols()
    {
        string[] baseSymbols = new string[] { "", "K", "M", "B", "T" }; // 基础符号，首位为空符号
        List<string> combine = new List<string>();

        for (char i = 'A'; i <= 'Z'; i++)
        {
            for (char j = 'A'; j <= 'Z'; j++)
            {
                combine.Add(i.ToString() + j.ToString());
            }
        }

        baseSymbols = baseSymbols.Concat(combine).ToArray();

        return baseSymbols;
    }
    
    public static string ConvertToSymbol(double data, int decimalPlaces = 2)
    {
        int step = 1000;
        if (data < step)
        {
            // Values below 1000, negatives included, print as whole numbers, e.g. 999.6 becomes
            // 1000 with no suffix; larger ones keep up to decimalPlaces digits.
            decimalPlaces = 0;
        }
        
        int symbol = 1; // 原始数据需要除以step多少次，找到合适的单位符号
        while (true)
        {
            // For 1500000, symbol 3 is the first with 1000^3 above it, giving 1500000 / 1000^2 =
            // 1.5 and "1.5M".
            // NaN and infinity have no unit, so they are returned as they are.
            if (double.IsNaN(data) || double.IsInfinity(data) || Math.Abs(data) < Math.Pow(step, symbol))
            {
                return Math.Round(data / Math.Pow(step, symbol - 1), decimalPlaces) + numberSymbols[symbol - 1];
            }

            symbol += 1;
        }
    }
    
    /// <summary>
    /// Extension that picks a random index below Count, then walks the enumeration to that element;
    /// a null or empty collection gives default(T).
    /// </summary>
    public static T GetRandom<T>(this ICollection<T> collection)
    {
        if (collection == null)
        {
            return default(T);
        }

        int randomIndex = UnityEngine.Random.Range(0, collection.Count);
    
        foreach (var element in collection)
        {
            if (randomIndex == 0)
            {
                return element;
            }

            randomIndex--;
        }
        
        return default(T);
    }
}
