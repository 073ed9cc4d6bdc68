/// <summary>
/// Keeps the smallest and largest positive values seen. Min 0 means nothing was seen, and ToString
/// then prints "--"; otherwise it prints "5" or "5-20".
/// </summary>
public struct EquippableRange
{
	public float Min;
	public float Max;

	public void Include(float value)
	{
		if (value <= 0f)
		{
			return;
		}
		Min = Min > 0f ? System.Math.Min(Min, value) : value;
		Max = System.Math.Max(Max, value);
	}

	public override string ToString()
	{
		if (Max <= 0f)
		{
			return "--";
		}
		return Min == Max ? Max.ToString() : Min + "-" + Max;
	}
}
