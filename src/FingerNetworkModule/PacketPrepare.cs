using System;

namespace FingerNetworkModule
{
	public class Preparer
	{
		public static void EnlargeBuffer(ref byte[] abBuff, UInt32 uIdx, UInt32 uSize)
		{
			// check if we need to enlarge the buffer
			UInt32 u4Len = (UInt32)abBuff.Length;

			if (uIdx + uSize > u4Len)
			{
				// enlarge the buffer
				do u4Len *= 2;
				while (uIdx + uSize > u4Len);

				// create a new buff
				byte[] abNewBuff = new byte[u4Len];

				// copy
				abBuff.CopyTo(abNewBuff, 0);
				abBuff = abNewBuff;
			}
		}

		public static UInt32 EncodeBuffer(ref byte[] pSrc, UInt32 uSize, ref byte[] pDes, UInt32 uIdx)
		{
			Buffer.BlockCopy(pSrc, 0, pDes, (int)uIdx, (int)uSize);

			return uSize;
		}

		public static UInt16 INITIAL_BUFFSIZE = 128; // 128byte
		public const Byte HEADER_SIZE = 6;
		public static int HEADERSIZE = 6;
		public static int SOCKET_BUFFSIZE = 1460;
		// 수신용 패킷의 최대 사이즈
		public static int RECVDATA_MAXSIZE = 1048576; 
	}
}
