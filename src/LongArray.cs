/*
 * Holds a fixed number of 64-bit integers, set at construction, and converts them to and from a
 * JSON array string. Values are kept as ulong but read and written as long. Out-of-range indexes
 * read as 0, and writes to them are ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

public class LongArray
{
    private ulong[] m_foreInt;

    public LongArray(int arrCount)
    {
        m_foreInt = new ulong[arrCount];
        for(int i = 0; i < arrCount; ++i)
        {
            m_foreInt[i] = 0;
            SetAt(i, 0);
        }
    }

    public void AddValue(int index, long val)
    {
        long fore = At(index);
        SetAt(index, fore + val);
    }

    public void SetAt(int index, long val)
    {
        // A negative index passes this check, and the array access then throws.
        if(index < m_foreInt.Length)
            m_foreInt[index] = (ulong)val;
    }

    public void SetAt(long[] arr)
    {
        if(arr.Length > 0 && arr.Length == GetSize())
        {
            for(int i = 0; i < arr.Length; ++i)
            {
                SetAt(i, arr[i]);
            }
        }
    }

    public long At(int index)
    {
        if(index >= m_foreInt.Length)
            return 0;

        return (long)(m_foreInt[index]);
    }

    public string ToJsonString()
    {
        List<long> sendList = new List<long>();
        for(int i = 0; i < m_foreInt.Length; ++i)
        {
            sendList.Add(At(i));
        }

        return Json.Serialize(sendList.ToArray());
    }

    public void SetArray(string strJsonArray)
    {
        // Null, or a string shorter than two characters (shorter than "[]"), resets every slot to
        // 0.
        if(strJsonArray == null || strJsonArray.Length < 2)
        {
            for(int i = 0; i < m_foreInt.Length; ++i)
            {
                SetAt(i, 0);
            }
            return;
        }

        int setIndex = 0;
        List<object> getArr = Json.Deserialize(strJsonArray) as List<object>;

        // Extra JSON elements beyond the size are dropped by SetAt. If the JSON has fewer
        // elements, the remaining slots keep their old values.
        for(int i = 0; i < getArr.Count; ++i)
        {
            long number = System.Convert.ToInt64(getArr[i]);
            SetAt(setIndex++, number);
        }
    }

    public int GetSize()
    {
        return m_foreInt.Length;
    }

    public long[] ToLongArray()
    {
        long[] result = new long[m_foreInt.Length];
        for(int i = 0; i < result.Length; ++i)
        {
            result[i] = At(i);
        }

        return result;
    }

    /// <summary>
    /// Removes the value at emptyIndex, shifts later ones down and fills the last slot with 0: [4,
    /// 7, 9] with emptyIndex 1 becomes [4, 9, 0]. emptyIndex must lie within 0..size-1; otherwise
    /// RemoveAt throws, by which point every slot has already been zeroed.
    /// </summary>
    public void SortEmpty(int emptyIndex)
    {
        List<long> backupArr = new List<long>();
        for(int i = 0; i < m_foreInt.Length; ++i)
        {
            backupArr.Add(At(i));
            SetAt(i, 0);
        }

        backupArr.RemoveAt(emptyIndex);
        for(int i = 0; i < backupArr.Count; ++i)
        {
            SetAt(i, backupArr[i]);
        }
    }

}
