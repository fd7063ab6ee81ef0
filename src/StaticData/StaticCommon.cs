/*
 * Splits delimited strings from table data into typed arrays or point lists. Each parser first
 * removes every space, then splits on the given token and converts each piece, so "1, 2,3" with
 * ',' gives {1, 2, 3}.
 */
namespace StaticData
{
	using GameDefine;
	using dorrovik;
	using UnityEngine;
	using System;
	using System.Collections.Generic;

	public class StaticCommon
	{
		// 문자열을 분리해서 배열로 도출
		public static double[] ParseToDoubleArray(string strTxt, char token)
		{
			// Split always returns at least one piece. An empty input gives one empty piece, and
			// double.Parse throws FormatException on it.
			strTxt = strTxt.Replace (" ", string.Empty);
			string[] sz = strTxt.Split (token);
			
			if (sz.Length > 0) 
			{
				double[] darr = new double[sz.Length];
				for (int j = 0; j < sz.Length; j++)
					darr [j] = double.Parse (sz [j], System.Globalization.CultureInfo.InvariantCulture);

				return darr;
			}

			return null;
		}

		// 문자열을 분리해서 배열로 도출
		public static BigInteger[] ParseToBigIntegerArray(string strTxt, char token)
		{
			strTxt = strTxt.Replace (" ", string.Empty);
			string[] sz = strTxt.Split (token);
			
			if (sz.Length > 0) 
			{
				BigInteger[] darr = new BigInteger[sz.Length];
				for (int j = 0; j < sz.Length; j++)
					darr [j] = new BigInteger(sz [j]);
				
				return darr;
			}
			
			return null;
		}

		// 문자열을 분리해서 배열로 도출
		public static int[] ParseToIntArray(string strTxt, char token)
		{
			strTxt = strTxt.Replace (" ", string.Empty);
			string[] sz = strTxt.Split (token);
			
			if (sz.Length > 0) 
			{
				int[] darr = new int[sz.Length];
				for (int j = 0; j < sz.Length; j++)
					darr [j] = int.Parse (sz [j]);
				
				return darr;
			}
			
			return null;
		}


		// 문자열 배열로 분리하여 반환
		public static string[] ParseToStringArray(string strTxt, char token)
		{
			// Spaces inside a piece are removed as well, so "A B,C" gives {"AB", "C"}.
			strTxt = strTxt.Replace (" ", string.Empty);
			string[] sz = strTxt.Split (token);

			if (sz.Length > 0) 
			{
				string[] darr = new string[sz.Length];
				for (int j = 0; j < sz.Length; j++)
					darr [j] = sz [j];

				return darr;
			}

			return null;
		}

		// 문자열을 분리해서 long형 배열로 도출
		public static long[] ParseToLongArray(string strTxt, char token)
		{
			strTxt = strTxt.Replace (" ", string.Empty);
			string[] sz = strTxt.Split (token);

			if (sz.Length > 0) 
			{
				long[] darr = new long[sz.Length];
				for (int j = 0; j < sz.Length; j++)
					darr [j] = long.Parse (sz [j]);

				return darr;
			}

			return null;
		}


		// 문자열을 분리해서 iPoint로 변환
		public static void ParseToPoint(string strTxt, ref List<iPoint> arrPoint)
		{
			// Expects comma-separated "x:y" pairs: "3:10,5:2" appends (3,10) and (5,2). Points go
			// onto the end of the existing list, which must be non-null.
			strTxt = strTxt.Replace (" ", string.Empty);
			string[] sz = strTxt.Split (',');
			
			if (sz.Length > 0) 
			{
				for(int i=0;i<sz.Length;i++)
				{
					string[] sub = sz[i].Split(':');
					// Stops at the first piece that lacks exactly one colon, and keeps the points
					// added before it.
					if(sub.Length != 2)
						break;
					
					iPoint pos;
					pos = new iPoint();

					pos.x = int.Parse(sub[0]);
					pos.y = int.Parse(sub[1]);
	
					arrPoint.Add(pos);
				}
			}
		}
	}
}
