/*
 * Scrambles and restores packet bytes with a key-seeded linear congruential sequence; CrtRand
 * returns the current seed and then advances it.
 */
using UnityEngine;
using System;

namespace FingerNetworkModule
{
	public class EncDec
	{
		// 암호화
		public static UInt32 Encrypt(ref byte[] abDes, UInt32 uDesIdx, byte[] abSrc, UInt32 uSrcIdx, UInt32 uLen, UInt32 uEncKey)
		{
			UInt32 u4Seed = uEncKey;
			UInt32 u4i;

			for ( u4i = 0; u4i < uLen; ++u4i )
			{
				// 후위 비트를 전위 비트로 이동
				abDes[uDesIdx + u4i] = (byte)((((abSrc[uSrcIdx + u4i] & 0xaa) >> 1) | ((abSrc[uSrcIdx + u4i] & 0x55) << 1)));
				// 암호화
				abDes[uDesIdx + u4i] ^= (byte)CrtRand(ref u4Seed);
			}

			return u4Seed;
		}

		// 복호화
		public static UInt32 Decrypt(ref byte[] abDes, UInt32 uDesIdx, byte[] abSrc, UInt32 uSrcIdx, UInt32 uLen, UInt32 uDecKey)
		{
			UInt32 u4Seed = uDecKey;
			UInt32 u4i;

			for ( u4i = 0; u4i < uLen; ++u4i )
			{
				// 복호화
				abDes[uDesIdx + u4i] = (byte)(abSrc[uSrcIdx + u4i] ^ CrtRand(ref u4Seed));
				// 후위 비트를 전위 비트로 이동
				abDes[uDesIdx + u4i] = (byte)( ( (abDes[uDesIdx + u4i] & 0xaa) >> 1 ) | ( (abDes[uDesIdx + u4i] & 0x55) << 1 ) );
			}

			return u4Seed;
		}

		// 난수 생성
		public static UInt32 CrtRand(ref UInt32 uSeed)
		{
			UInt32 u4Res = uSeed;
			// 자동오버플로
			uSeed = uSeed * 214013 + 2531011;
			return u4Res;
		}
	}
}
