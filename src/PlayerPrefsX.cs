/*
 * Stores arrays and a Vector3 in Unity PlayerPrefs by joining the values into one string under a
 * single key. Numbers and booleans are joined with '|', and strings with a caller-chosen separator
 * that defaults to a newline. The getters split that string and convert each piece back. Setters
 * refuse an empty array by returning false and writing nothing, and turn an exception from
 * PlayerPrefs.SetString into false. Getters return an empty array, or one filled with a default,
 * when the key is missing.
 */
using UnityEngine;

public static class PlayerPrefsX {
    public static bool SetVector3(string key, Vector3 vector)
    {
        // Stored like any float array, so GetFloatArray on the same key returns the three
        // components.
        return SetFloatArray(key, new float[] { vector.x, vector.y, vector.z });
    }

    public static Vector3 GetVector3(string key)
    {
        float[] vectorArray = GetFloatArray(key);

        // A missing key yields an empty array and hence Vector3.zero; values beyond the third are
        // ignored.
        if (vectorArray.Length < 3)
            return Vector3.zero;

        return new Vector3(vectorArray[0], vectorArray[1], vectorArray[2]);
    }

    public static bool SetBoolArray(string key, params bool[] boolArray)
    {
        if (boolArray.Length == 0)
            return false;

        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

        // Every element but the last is followed by '|', so { true, false } is stored as
        // "True|False".
        for (int i = 0; i < boolArray.Length - 1; i++)
            strBuilder.Append(boolArray[i]).Append("|");

        strBuilder.Append(boolArray[boolArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, strBuilder.ToString());
        }
        catch (System.Exception)
        {

            return false;
        }

        return true;
    }

    public static bool[] GetBoolArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] arrayData = PlayerPrefs.GetString(key).Split('|'); // We read a string consisting of "|" and throw it into an array by dividing it with.
            bool[] result = new bool[arrayData.Length];

            // Convert.ToBoolean matches "True" and "False" regardless of case. Any other piece
            // throws FormatException, which is not caught here.
            for (int i = 0; i < arrayData.Length; i++)
                result[i] = System.Convert.ToBoolean(arrayData[i]);

            return result;
        }
        else
        {
            return new bool[0];
        }
    }

    public static bool[] GetBoolArray(string key, bool defaultValue, int defaultSize)
    {
        // When the key exists, the defaults are ignored and the stored length wins.
        if (PlayerPrefs.HasKey(key))
            return GetBoolArray(key);
        else
        {
            bool[] defaultArray = new bool[defaultSize];
            for (int i = 0; i < defaultSize; i++) defaultArray[i] = defaultValue;

            return defaultArray;
        }
    }

    public static bool SetIntArray(string key, params int[] intArray)
    {
        if (intArray.Length == 0)
            return false;

        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

        for (int i = 0; i < intArray.Length - 1; i++)
            strBuilder.Append(intArray[i]).Append("|");

        // For example, SetIntArray("k", 3, 5, 8) stores "3|5|8".
        strBuilder.Append(intArray[intArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, strBuilder.ToString());
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    public static int[] GetIntArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] arrayData = PlayerPrefs.GetString(key).Split('|'); // We read a string consisting of "|" and throw it into an array by dividing it with.
            int[] result = new int[arrayData.Length];

            // A piece that is not an integer, such as "1.5", throws FormatException.
            for (int i = 0; i < arrayData.Length; i++)
                result[i] = System.Convert.ToInt32(arrayData[i]);

            return result;
        }
        else
        {
            return new int[0];
        }
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return GetIntArray(key);
        else
        {
            int[] defaultArray = new int[defaultSize];
            for (int i = 0; i < defaultSize; i++) defaultArray[i] = defaultValue;

            return defaultArray;
        }
    }

    public static bool SetFloatArray(string key, params float[] floatArray)
    {
        if (floatArray.Length == 0)
            return false;

        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

        // Append formats with the current culture, and GetFloatArray parses with it too, so
        // writing and reading must happen under cultures with the same number format.
        for (int i = 0; i < floatArray.Length - 1; i++)
            strBuilder.Append(floatArray[i]).Append("|");

        strBuilder.Append(floatArray[floatArray.Length - 1]);

        try
        {
            PlayerPrefs.SetString(key, strBuilder.ToString());
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    public static float[] GetFloatArray(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            string[] arrayData = PlayerPrefs.GetString(key).Split('|'); // We read a string consisting of "|" and throw it into an array by dividing it with.
            float[] result = new float[arrayData.Length];

            for (int i = 0; i < arrayData.Length; i++)
                result[i] = System.Convert.ToSingle(arrayData[i]);

            return result;
        }
        else
        {
            return new float[0];
        }
    }

    public static float[] GetFloatArray(string key, float defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return GetFloatArray(key);
        else
        {
            float[] defaultArray = new float[defaultSize];
            for (int i = 0; i < defaultSize; i++) defaultArray[i] = defaultValue;

            return defaultArray;
        }
    }


    public static bool SetStringArray(string key, char separator, params string[] stringArray)
    {
        if (stringArray.Length == 0)
            return false;

        try
        {
            // Elements that contain the separator split apart on read: { "a|b", "c" } joined with
            // '|' comes back as { "a", "b", "c" }.
            PlayerPrefs.SetString(key, string.Join(separator.ToString(), stringArray));
        }
        catch (System.Exception)
        {
            return false;
        }

        return true;
    }

    public static bool SetStringArray(string key, params string[] stringArray)
    {
        // Uses a newline separator, matching the GetStringArray overloads that take no separator.
        if (!SetStringArray(key, '\n', stringArray))
            return false;

        return true;
    }

    public static string[] GetStringArray(string key, char separator)
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetString(key).Split(separator);
        else
        {
            return new string[0];
        }
    }

    public static string[] GetStringArray(string key)
    {
        // A stored empty string splits into a one-element array holding "" rather than an empty
        // array.
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetString(key).Split('\n');
        else
        {
            return new string[0];
        }
    }
    
    public static string[] GetStringArray(string key, char separator, string defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return PlayerPrefs.GetString(key).Split(separator);
        else
        {
            string[] defaultArray = new string[defaultSize];
            for (int i = 0; i < defaultSize; i++)
                defaultArray[i] = defaultValue;
            
            return defaultArray;
        }
    }
    
    public static string[] GetStringArray(string key, string defaultValue, int defaultSize)
    {
        return GetStringArray(key, '\n', defaultValue, defaultSize);
    }
}
