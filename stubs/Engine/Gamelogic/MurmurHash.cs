// Stand-in for Gamelogic Extensions' MurmurHash: MurmurHash3 (x86, 32-bit) over a row of ints.
namespace Gamelogic.Extensions.Internal.HashFunctions
{
	public class MurmurHash
	{
		readonly uint seed;

		public MurmurHash(int seed) { this.seed = (uint)seed; }

		public uint GetHash(params int[] data)
		{
			uint h = seed;
			foreach (int d in data)
			{
				uint k = (uint)d * 0xcc9e2d51;
				k = (k << 15) | (k >> 17);
				h ^= k * 0x1b873593;
				h = (h << 13) | (h >> 19);
				h = h * 5 + 0xe6546b64;
			}
			h ^= (uint)(data.Length * 4);
			h ^= h >> 16; h *= 0x85ebca6b;
			h ^= h >> 13; h *= 0xc2b2ae35;
			h ^= h >> 16;
			return h;
		}
	}
}
