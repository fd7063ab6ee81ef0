/*
 * The game's big whole number (coins, HP, attack, costs), a value type over System.Numerics.BigInteger:
 * a default slot reads as 0, ToString gives plain decimal digits, and division truncates.
 */
using N = System.Numerics.BigInteger;

namespace GameDefine
{
    public struct BigInteger
    {
        N v;

        public BigInteger(long value) { v = value; }
        public BigInteger(string digits) { v = N.Parse(digits.Trim(), System.Globalization.CultureInfo.InvariantCulture); }
        BigInteger(N value) { v = value; }

        public static implicit operator BigInteger(long value) { return new BigInteger(value); }

        public static BigInteger operator +(BigInteger a, BigInteger b) { return new BigInteger(a.v + b.v); }
        public static BigInteger operator -(BigInteger a, BigInteger b) { return new BigInteger(a.v - b.v); }
        public static BigInteger operator *(BigInteger a, BigInteger b) { return new BigInteger(a.v * b.v); }
        public static BigInteger operator /(BigInteger a, BigInteger b) { return new BigInteger(a.v / b.v); }
        public static bool operator <(BigInteger a, BigInteger b) { return a.v < b.v; }
        public static bool operator >(BigInteger a, BigInteger b) { return a.v > b.v; }
        public static bool operator <=(BigInteger a, BigInteger b) { return a.v <= b.v; }
        public static bool operator >=(BigInteger a, BigInteger b) { return a.v >= b.v; }

        public static BigInteger Multiply(BigInteger a, BigInteger b) { return a * b; }
        public static int ToInt32(BigInteger a) { return (int)a.v; }
        public static long ToInt64(BigInteger a) { return (long)a.v; }

        public override string ToString() { return v.ToString(System.Globalization.CultureInfo.InvariantCulture); }
    }
}
