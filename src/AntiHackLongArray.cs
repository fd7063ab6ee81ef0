/*
 * Long counterpart of AntiHackIntArray: a fixed-length array kept in XOR-and-split form under one
 * shared random key, with JSON load and save through MiniJSON. All reads and writes pass through
 * At and SetAt.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AntiHackLongArray
{
    static System.Random _Random = new System.Random(DateTime.Now.Millisecond);
    ulong[] m_foreInt;
    ulong[] m_backInt;
    ulong m_xorKey;
    public AntiHackLongArray(int arrCount)
    {
        m_foreInt = new ulong[arrCount];
        m_backInt = new ulong[arrCount];

        m_xorKey = (ulong)_Random.Next(1, 1000);

        for(int i = 0; i < arrCount; i++)
        {
            m_foreInt[i] = 0;
            m_backInt[i] = 0;

            SetAt(i, 0);
        }
    }
    public void AddValue(int index, long val)
    {
        long cV = At(index);
        SetAt(index, cV + val);
    }

    public void SetAt(int index, long val)
    {
        // Writes at or past the length are dropped; a negative index throws.
        if(index < m_foreInt.Length)
        {
            ulong middleVal = (ulong)val ^ m_xorKey;
            m_foreInt[index] = ((middleVal & 0xffffffff00000000) >> 32);
            m_backInt[index] = ((middleVal & 0x00000000ffffffff) << 32);
        }

    }

    public void SetAt(long[] arr)
    {
        if(arr.Length > 0)
        {
            for(int i = 0; i < arr.Length; i++)
            {
                SetAt(i, arr[i]);
            }
        }
    }
    public long At(int index)
    {
        // Past-the-end reads return 0.
        if(index >= m_foreInt.Length)
        {
            return 0;
        }
        ulong rv = ((m_foreInt[index] << 32 | m_backInt[index] >> 32) ^ m_xorKey);
        return (long)rv;
    }

    public string ToJsonString()
    {
        List<long> vJsonArray = new List<long>();
        for(int i = 0; i < m_foreInt.Length; i++)
        {
            vJsonArray.Add(At(i));
        }

        // Produces a JSON number list such as [12,0,5].
        return MiniJSON.Json.Serialize(vJsonArray.ToArray());



    }

    public void SetArray(string strJsonArray)
    {
        // Null or a string under two characters clears every slot.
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
            // Values fill from slot 0; extras beyond the length are dropped and unlisted slots
            // keep their old values. Convert.ToInt64 accepts the long or double MiniJSON returns
            // for numbers.
            for(int i = 0; i < vJsonArray.Count; i++)
            {
                long val = System.Convert.ToInt64(vJsonArray[i]);
                SetAt(index++, val);
            }
        }
    }
    public int GetSize()
    {
        return m_foreInt.Length;
    }

    public long [] ToLongArray()
    {
        // Unlike the int version, a fresh array is built on each call.
        long[] rv = new long[m_foreInt.Length];
        for(int i = 0; i < rv.Length; i ++)
        {
            rv[i] = At(i);
        }
        return rv;
    }
};
