using Xunit;

public class RotationTests
{
	// Rotating a room or prop steps through the four facings and comes back to the first.
	[Fact]
	public void NextRotationCyclesThroughFourFacings()
	{
		var r = ItemRotation.UP;
		var seen = new System.Collections.Generic.List<ItemRotation>();
		for (int i = 0; i < 4; i++) { seen.Add(r); r = EnumUtil.Next(r); }
		Assert.Equal(new[] { ItemRotation.UP, ItemRotation.RIGHT, ItemRotation.DOWN, ItemRotation.LEFT }, seen);
		Assert.Equal(ItemRotation.UP, r);
	}
}
