using System.Collections.Generic;
using System.IO;
using UnityEngine;
using FingerNetworkModule;
using Xunit;

namespace Game.Tests
{
	// The libraries the jobs rest on: the map's random numbers must repeat from a seed (both battle players build
	// the same map from it).
	[Collection("Engine")]
	public class LibraryTests
	{
		[Fact]
		public void SyncRandomRepeatsItsSequenceFromTheSameSeed()
		{
			SyncRandom lFirst = new SyncRandom(), lSecond = new SyncRandom();
			lFirst.RandomizeStatic(1234);
			lSecond.RandomizeSync(lFirst.aSeedStates, lFirst.aSeedStateIdx);
			SyncRandom lThird = new SyncRandom();
			lThird.RandomizeStatic(1234);
			for (int i = 0; i < 50; i++)
			{
				int lValue = lFirst.Range(1000);
				Assert.InRange(lValue, 0, 999);
				Assert.Equal(lValue, lThird.Range(1000));
				Assert.Equal(lValue, lSecond.Range(1000));
			}
		}
	}
}
