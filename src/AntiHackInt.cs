/*
 * Holds an int XORed with a random key from 1 to 999 and split across two fields, so the plain
 * value is not kept in memory. The getter reverses the split and the XOR; the setter keeps the key
 * that Init chose.
 */
using UnityEngine;
using System;
public class AntiHackInt
{
    static System.Random _Random = new System.Random(DateTime.Now.Millisecond);

    uint m_foreInt;
    uint m_backInt;
    uint m_xorKey = 0;
    bool bIsInit = false;


    public AntiHackInt(uint val = 0)
    {
        Init(val);
    }

    public void Init(uint value)
    {
        m_foreInt = 0;
        m_backInt = 0;

        m_xorKey = (uint)_Random.Next(1, 1000);

        // Example: 70000 is 0x00011170; with key 5 the middle is 0x00011175, stored as fore 0x0001
        // and back 0x11750000, and the getter rebuilds 0x11175 ^ 5 = 70000.
        uint middleVal = value ^ m_xorKey;
        m_foreInt = (middleVal & 0xffff0000) >> 16;
        m_backInt = (middleVal & 0x0000ffff) << 16;
        bIsInit = true;
    }

    public int Int
    {
        get
        {
            if (!bIsInit)
            {
                Init(0);
            }

            uint rv = ((m_foreInt << 16 | m_backInt >> 16) ^ m_xorKey);

            return (int)rv;
        }   
        set
        {
            if (!bIsInit)
            {
                Init((uint)value);
            }
            else
            {
                uint middleVal = (uint)value ^ m_xorKey;
                m_foreInt = (middleVal & 0xffff0000) >> 16;
                m_backInt = (middleVal & 0x0000ffff) << 16;
            }
        }
    }
}
