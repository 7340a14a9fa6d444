public static class MathUtil
{
	/// <summary>
	/// Encodes two integers into one long, so long as |a| and |b| are less than ~46k.
	/// Also works with negative numbers.
	/// </summary>
	public static long PerfectHash(int a, int b)
	{
		ulong A = (ulong) (a >= 0 ? 2L * a : -2L * a - 1L);
		ulong B = (ulong) (b >= 0 ? 2L * b : -2L * b - 1L);
		var C = (long) ((A >= B ? A * A + A + B : A + B * B) / 2);
		return a < 0 && b < 0 || a >= 0 && b >= 0 ? C : -C - 1;
	}
}
