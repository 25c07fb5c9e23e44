/*
 * Checks the geometry CurrentYearGrowth derives from its base, tip and reference points, and that
 * RandomPointAtDepthLevel keeps its points inside a depth band and a disc.
 */
using System;
using Microsoft.DirectX;
using TorvoZa;
using Xunit;

namespace Valrovo.Tests
{
	public class CurrentYearGrowthTests
	{
		[Fact]
		public void LengthVectorAndDistanceFollowFromBaseAndTip ()
		{
			CurrentYearGrowth cyg = new CurrentYearGrowth ();
			cyg.ReferencePoint = new Vector3 (1, 2, 2);
			cyg.BasePoint = new Vector3 (1, 2, 5);
			cyg.TipPoint = new Vector3 (4, 6, 5);

			// The reference point (1,2,2) lies 3 below the base (1,2,5) along z; the vector runs
			// from base to tip, (4,6,5) − (1,2,5) = (3,4,0), which has length 5.
			Assert.Equal (3f, cyg.DistanceFromReferencePoint);
			Assert.Equal (new Vector3 (3, 4, 0), cyg.Vector);
			Assert.Equal (5f, cyg.Length);
			Assert.True (cyg.BasePointIsSet && cyg.TipPointIsSet);
		}

		[Fact]
		public void RandomPointAtDepthLevelLiesInItsLevel ()
		{
			for (int i = 0; i < 100; i++)
			{
				Vector3 point = CurrentYearGrowth.RandomPointAtDepthLevel (2);
				// Level 2 should give a z between 200 and 300, and an x, y within 30 of (30, 30).
				Assert.InRange (point.Z, 200f, 300f);
				Assert.InRange (new Vector3 (point.X - 30, point.Y - 30, 0).Length (), 0f, 30.001f);
			}
		}
	}
}
