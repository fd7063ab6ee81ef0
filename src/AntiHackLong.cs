/*
 * Keeps a long as an XOR with a random key from 1 to 999, split so the high half sits in the low
 * 32 bits of m_foreInt and the low half in the high 32 bits of m_backInt. The setter reuses the
 * key Init picked.
 */
using UnityEngine;
using System;
public class AntiHackLong
{
    static System.Random _Random = new System.Random(DateTime.Now.Millisecond);

    ulong m_foreInt;
    ulong m_backInt;
    ulong m_xorKey = 0;
    bool bIsInit = false;


    public AntiHackLong(ulong val = 0)
    {
        Init(val);
    }

    public void Init(ulong value)
    {
        m_foreInt = 0;
        m_backInt = 0;

        m_xorKey = (ulong)_Random.Next(1, 1000);

        ulong middleVal = value ^ m_xorKey;
        m_foreInt = (middleVal & 0xffffffff00000000) >> 32;
        m_backInt = (middleVal & 0x00000000ffffffff) << 32;
        bIsInit = true;
    }

    public long Long
    {
        get
        {
            if (!bIsInit)
            {
                Init(0);
            }

            // Example: value 5 with key 3 gives middle 6, so fore is 0 and back is 6 << 32;
            // reading gives (0 | 6) ^ 3 = 5.
            ulong rv = ((m_foreInt << 32 | m_backInt >> 32) ^ m_xorKey);
            return (long)rv;
        }
        set
        {
            if (!bIsInit)
            {
                Init((ulong)value);
            }
            else
            {
                ulong middleVal = (ulong)value ^ m_xorKey;
                m_foreInt = (middleVal & 0xffffffff00000000) >> 32;
                m_backInt = (middleVal & 0x00000000ffffffff) << 32;
            }
        }
    }
}
