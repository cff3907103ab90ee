/*
 * Reads values from a received packet buffer through the cursor Offset, each Decode call reading
 * at that position in BitConverter's machine byte order and advancing by the value's size.
 * BlockingSocket calls unPack first, which reads the 6-byte header and decrypts the body in place,
 * and then reads on to the protocol key.
 */
using System;
using System.Text;

namespace FingerNetworkModule
{
	public class InPacket
	{
		byte[]	m_Buff;

		public int Offset			{ get; set; }
		public int Length			{ get; private set; }
		public int BytesAvalable	{ get { return Length - Offset; } }

		public InPacket(byte[] data)
		{
			m_Buff	= data;
			Offset	= 0;
			Length	= data.Length;
		}

		// 헤더를 읽고 본문 복호화
		public void unPack(UInt32 decKey)
		{
			Decode2();
			// The header's length bounds the decryption, which starts right after the header.
			UInt32 uBodyLen = Decode4();
			EncDec.Decrypt(ref m_Buff, (UInt32)Preparer.HEADERSIZE, m_Buff, (UInt32)Preparer.HEADERSIZE, uBodyLen, decKey);
		}

		public byte Decode1()
		{
			byte bValue = m_Buff[Offset];
			Offset += 1;
			return bValue;
		}

		public UInt16 Decode2()
		{
			UInt16 uValue = BitConverter.ToUInt16(m_Buff, Offset);
			Offset += 2;
			return uValue;
		}

		public UInt32 Decode4()
		{
			UInt32 uValue = BitConverter.ToUInt32(m_Buff, Offset);
			Offset += 4;
			return uValue;
		}

		public UInt64 Decode8()
		{
			UInt64 uValue = BitConverter.ToUInt64(m_Buff, Offset);
			Offset += 8;
			return uValue;
		}

		public bool DecodeBoolean()
		{
			byte bValue = m_Buff[Offset];
			Offset += 1;
			return Convert.ToBoolean(bValue);
		}

		// 유니코드 문자열 (길이 = 문자 수)
		public string DecodeStr()
		{
			// The prefix counts UTF-16 characters, so 3 characters mean 6 bytes, and 8 bytes are
			// consumed in all.
			int nByteLen = Decode2() * 2;
			string strValue = Encoding.Unicode.GetString(m_Buff, Offset, nByteLen);
			Offset += nByteLen;
			return strValue;
		}

		public float DecodeFloat()
		{
			float fValue = BitConverter.ToSingle(m_Buff, Offset);
			Offset += 4;
			return fValue;
		}

		public DateTime DecodeDateTime(bool fChangeLocalTime = true)
		{
			int nYear			= Decode2();
			int nMonth			= Decode2();
			int nDayOfWeek		= Decode2();
			int nDay			= Decode2();
			int nHour			= Decode2();
			int nMinute			= Decode2();
			int nSecond			= Decode2();
			int nMilliseconds	= Decode2();

			try
			{
				// All eight fields, 16 bytes, are consumed even if they form no valid date; year 0
				// then gives MinValue, and anything else gives the current time.
				return new DateTime(nYear, nMonth, nDay, nHour, nMinute, nSecond, nMilliseconds);
			}
			catch (Exception)
			{
				if (nYear == 0)
				{
					return DateTime.MinValue;
				}
				return DateTime.Now;
			}
		}
	}
}
