/*
 * Parses a decimal string into a float by hand: a '-' anywhere negates the result, and digits
 * after any other non-digit add v / 10^distance from it.
 */
using System;
using UnityEngine;

public class XMath
{
	public static float ToFloat(string floatStr)
	{
		float num = 0; 
		floatStr = floatStr.Trim();
		bool hasSub = true;
		int pointIndex  = -1;
		for(int i = 0; i < floatStr.Length;++i)
		{
			if(floatStr[i]=='-')
			{
				hasSub = false;
			}	
			else 
			{
				if (floatStr [i] < '0' || floatStr [i] > '9') {
					pointIndex = i;
				}	
				else
				{
					int v = floatStr[i]-'0';
					if (pointIndex == -1) {
						num *= 10;
						num += v;
					} else {
						// Example: "3.25" gives 3 + 2/10 + 5/100.
						num += (float)((double)v/(Math.Pow(10,(i-pointIndex))));
					}
				}
			}
		}

		if(!hasSub)
		{
			return -num;
		}

		return num;
	}
}
