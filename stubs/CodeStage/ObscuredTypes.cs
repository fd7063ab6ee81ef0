// Stand-in for the Anti-Cheat Toolkit obscured types: the value is kept XOR-ed with a crypto key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    public struct ObscuredInt
    {
        static int cryptoKey = new Random().Next();
        int key, hidden;

        public static void SetNewCryptoKey(int newKey) { cryptoKey = newKey; }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt { key = cryptoKey, hidden = value ^ cryptoKey }; }
        public static implicit operator int(ObscuredInt value) { return value.hidden ^ value.key; }

        public override string ToString() { return ((int)this).ToString(); }
    }

    public struct ObscuredFloat
    {
        public static void SetNewCryptoKey(int newKey) { }
    }
}
