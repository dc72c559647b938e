using System;

/* generic random number generator so that launchie-server can share card decks
 * with an independent launchie based client application
 */
public class RandGen {
	uint mSeed;
	
	public RandGen() {
		mSeed = (uint)System.DateTime.Now.Ticks;
	}
	
	public RandGen(uint seed) {
		mSeed = seed;
	}
	
	/* linear congruential generator with the Numerical Recipes constants */
	public uint Next() {
		ulong ret = mSeed;
		ret = 1664525ul * ret + 1013904223ul;
		mSeed = (uint)ret;
		return mSeed >> 16;
	}
	
	public int Next(int mod) {
		return (int)(Math.Abs(Next() % mod));
	}
	
	public uint Seed {
		get { return mSeed; }
	}
	
	
}
