/*
 * Turns a numeric stat into a grade, either a letter from S down to F or a number from 6 down to
 * 0. Thresholds are checked from best to worst, and lowerIsBetter flips every comparison for stats
 * where smaller is better.
 */
using UnityEngine;

public class LoadoutGrade : ScriptableObject
{
	/// <summary>
	/// Tested in order S to E, so they must run from best to worst (descending, or ascending when
	/// lowerIsBetter), or later grades can never be reached.
	/// </summary>
	public float thresholdS;
	public float thresholdA;
	public float thresholdB;
	public float thresholdC;
	public float thresholdD;
	public float thresholdE;

	public bool lowerIsBetter;

	/// <summary>
	/// Returns the first grade whose threshold val reaches, inclusive. With S=90, A=80 and
	/// higher-is-better, 85 fails S and passes A, giving "A"; exactly 90 gives "S"; anything below
	/// thresholdE gives "F".
	/// </summary>
	public string GetGradeLetter(float val)
	{
		if (!lowerIsBetter)
		{
			if (val>=thresholdS)
			{
				return "S";
			}
			else if (val>=thresholdA)
			{
				return "A";
			}
			else if (val>=thresholdB)
			{
				return "B";
			}
			else if (val>=thresholdC)
			{
				return "C";
			}
			else if (val>=thresholdD)
			{
				return "D";
			}
			else if (val>=thresholdE)
			{
				return "E";
			}
			else return "F";
		}
		else
		{
			// With lowerIsBetter, S=10 and A=20, the value 15 misses S but is at most 20, giving
			// "A".
			if (val<=thresholdS)
			{
				return "S";
			}
			else if (val<=thresholdA)
			{
				return "A";
			}
			else if (val<=thresholdB)
			{
				return "B";
			}
			else if (val<=thresholdC)
			{
				return "C";
			}
			else if (val<=thresholdD)
			{
				return "D";
			}
			else if (val<=thresholdE)
			{
				return "E";
			}
			else return "F";
		}
	}

	/// <summary>
	/// Same checks in the same order as GetGradeLetter, with S as 6 down to F as 0, so the two
	/// methods must be changed together.
	/// </summary>
	public int GetGradeNumber(float val)
	{
		if (!lowerIsBetter)
		{
			if (val >= thresholdS)
			{
				return 6;
			}
			else if (val >= thresholdA)
			{
				return 5;
			}
			else if (val >= thresholdB)
			{
				return 4;
			}
			else if (val >= thresholdC)
			{
				return 3;
			}
			else if (val >= thresholdD)
			{
				return 2;
			}
			else if (val >= thresholdE)
			{
				return 1;
			}
			else return 0;
		}
		else
		{
			if (val <= thresholdS)
			{
				return 6;
			}
			else if (val <= thresholdA)
			{
				return 5;
			}
			else if (val <= thresholdB)
			{
				return 4;
			}
			else if (val <= thresholdC)
			{
				return 3;
			}
			else if (val <= thresholdD)
			{
				return 2;
			}
			else if (val <= thresholdE)
			{
				return 1;
			}
			else return 0;
		}
	}
}
