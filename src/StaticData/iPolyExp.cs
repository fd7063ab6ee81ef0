/*
 * One row of cubic coefficients; GetPoint(k) evaluates x3·k³ + x2·k² + x1·k + d, truncates the
 * result to long, and then multiplies by Correction only when Correction is positive. With x1 =
 * 10, d = 5 and k = 3, the result is 35.
 */
namespace StaticData
{
	using GameDefine;
	using dorrovik;
	using UnityEngine;

	public class iPolyExp
	{
		public int	ID;


		public double x3;
		public double x2;
		public double x1;

		public double d;
		public double Correction;

	
		public long GetPoint(int k)
		{
			long ret = (long)(x3 * k * k * k + x2 * k * k + x1 * k + d);
			if(Correction > 0)
				ret = (long)(ret * Correction);

			return ret;
		}
	}
}
