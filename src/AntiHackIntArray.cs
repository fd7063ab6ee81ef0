/*
 * Stores a fixed-length int array in the same XOR-and-split form as AntiHackInt, with one random
 * key shared by every slot, and converts it to and from a JSON number list. At and SetAt are the
 * only paths to the slots; every other method goes through them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class AntiHackIntArray
{
    static System.Random _Random = new System.Random(DateTime.Now.Millisecond);
    uint[] m_foreInt;
    uint[] m_backInt;
    uint m_xorKey;
    /// <summary>
    /// Reused buffer: ToIntArray refills and returns this same array, so a held result changes on
    /// the next call.
    /// </summary>
    int[] m_array;
    public AntiHackIntArray(int arrCount)
    {
        m_foreInt = new uint[arrCount];
        m_backInt = new uint[arrCount];
        m_array = new int[arrCount];//caution, slow down
        m_xorKey = (uint)_Random.Next(1, 1000);

        for(int i = 0; i < arrCount; i++)
        {
            m_foreInt[i] = 0;
            m_backInt[i] = 0;

            SetAt(i, 0);
        }
    }
    public void Initialize(int val)
    {
        for(int i =0 ; i < m_foreInt.Length; i++)
        {
            SetAt(i, val);
        }
    }
    public void AddValue(int index, int val)
    {
        int cV = At(index);
        SetAt(index, cV + val);
    }

    /// <summary>
    /// Indexes at or past the length are ignored; a negative index throws from the array access.
    /// </summary>
    public void SetAt(int index, int val)
    {
        if(index < m_foreInt.Length)
        {
            uint middleVal = (uint)val ^ m_xorKey;
            m_foreInt[index] = ((middleVal & 0xffff0000) >> 16);
            m_backInt[index] = ((middleVal & 0x0000ffff) << 16);
        }
    }

    public void SetAt(int[] arr)
    {
        if(arr.Length > 0)
        {
            for(int i =0 ; i < arr.Length; i++)
            {
                SetAt(i, arr[i]);
            }
        }
    }
    public int At(int index)
    {
        // Past-the-end reads return 0, matching SetAt ignoring such writes.
        if(index >= m_foreInt.Length)
        {
            return 0;
        }

        uint rv = ((m_foreInt[index] << 16 | m_backInt[index] >> 16) ^ m_xorKey);
        return (int)rv;
    }

    public string ToJsonString()
    {
        string strJsonArray = "[";

        for(int i = 0; i < m_foreInt.Length; i++)
        {
            // Builds strings such as "[3,0,7]", or "[]" when the length is zero.
            strJsonArray += At(i).ToString();
            if(i < m_foreInt.Length - 1)
            {
                strJsonArray += ",";
            }
        }
        strJsonArray += "]";

        return strJsonArray;
    }

    public void SetArray(string strJsonArray)
    {
        // A string too short to hold "[]" clears every slot to zero.
        if(strJsonArray == null || strJsonArray.Length < 2)
        {            
            for(int i = 0; i < m_foreInt.Length; i++)
            {
                SetAt(i, 0);
            }
        }
        else
        {
            int index = 0;
            List<object> vJsonArray = (List<object>)MiniJSON.Json.Deserialize(strJsonArray);
            // Parsed values fill from slot 0; extra values are dropped by SetAt, and slots past
            // the parsed count keep their old values.
            for(int i = 0; i < vJsonArray.Count; i++)
            {
                int val = System.Convert.ToInt32(vJsonArray[i]);
                SetAt(index++, val);
            }
        }
        
    }
    public int GetSize()
    {
        return m_foreInt.Length;
    }

    public int [] ToIntArray()
    {
        for(int i = 0; i < m_foreInt.Length; i ++)
        {
            m_array[i] = At(i);
        }
        return m_array;
    }

    /// <summary>
    /// Removes slot emptyIndex and shifts the later values down one, leaving the last slot zero:
    /// [4,5,6] with emptyIndex 1 becomes [4,6,0]. An index outside the array throws from
    /// List.RemoveAt.
    /// </summary>
    public void SortEmpty(int emptyIndex)
    {
        // temp
        List<int> vTemp = new List<int>();

        for(int i = 0; i < m_foreInt.Length; i++)
        {
            vTemp.Add(At(i));
            SetAt(i, 0);
        }

        // remove
        vTemp.RemoveAt(emptyIndex);

        // sorting
        for(int i = 0; i < vTemp.Count; i++)
        {
            SetAt(i, vTemp[i]);
        }
    }
};
