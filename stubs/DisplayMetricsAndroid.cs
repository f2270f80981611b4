// Stand-in for the Android display metrics plugin: the stand-in screen has density 1.5 (hdpi).
public static class DisplayMetricsAndroid
{
	private const float DENSITY = 1.5f;

	public static float PxFromDp(float dp)
	{
		return dp * DENSITY;
	}
}
