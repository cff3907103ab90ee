using System;
using System.Collections.Generic;
using UnityEngine;

namespace FingerNetworkModule 
{	
	/// <summary>
	/// 패킷
	/// </summary>
    public class OutPacket
    { 
		/// <summary>
		/// 버퍼의 위치
		/// </summary>
		uint m_uOffset = 0;
		
		/// <summary>
		/// 베이스 버퍼
		/// </summary>
		byte[] m_abOutBuff = null;

		#region 생성자

		/// <summary>
		/// 생성자
		/// </summary>
        public OutPacket() {
		}

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="e">프로토콜 코드</param>
		public OutPacket(FingerPacket.ECLIENTINTER e)
        {
            // The buffer starts at Preparer.INITIAL_BUFFSIZE, and each Encode call grows it
            // through Preparer.EnlargeBuffer.
            m_abOutBuff = new byte[Preparer.INITIAL_BUFFSIZE];

            Init((ushort)e);
        }

		#endregion 생성자

		public bool IsLoopBack { get; set; }

		/// <summary>
		/// 프로토콜 코드 반환
		/// </summary>
		/// <returns></returns>
        public ushort GetID()
        {
            // This assumes Init wrote the protocol code at offset 0; after Reset the next Encode
            // overwrites it.
            return BitConverter.ToUInt16(m_abOutBuff, 0);
        }

		/// <summary>
		/// 버퍼의 위치 반환
		/// </summary>
		/// <returns></returns>
		public UInt32 Offset
        {
            get { return m_uOffset; }
        }

		/// <summary>
		/// 송신 버퍼 반환
		/// </summary>
		/// <returns></returns>
		public byte[] GetBuffer()
        {
            return m_abOutBuff;
        }

        /// <summary>
        /// Unlike Reset, this writes the protocol code first, so the payload starts at offset 2.
        /// </summary>
        public void Init(ushort e)
        {
            m_uOffset = 0;
            Encode2(e);
        }

		/// <summary>
		/// 버퍼의 위치 리셋
		/// </summary>
        public void Reset()
        {
            m_uOffset = 0;
        }

		public void Encode1(byte bByte)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, sizeof(byte));
            m_abOutBuff[m_uOffset] = bByte;
            m_uOffset += sizeof(byte);
        }
        /// <summary>
        /// The EncodeAt methods patch bytes that were already written: they neither enlarge the
        /// buffer nor move the offset, so uOffset plus the value size must fit inside the buffer.
        /// </summary>
        public void EncodeAt1(byte bByte, uint uOffset)
        {
            m_abOutBuff[uOffset] = bByte;
        }

		/// <summary>
		/// UInt16을 빈 버퍼에 쓴다.
		/// </summary>
		/// <param name="uUInt16"></param>
		public void Encode2(UInt16 uUInt16)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, sizeof(UInt16));
            // 패킷의 버퍼에 기록후 버퍼의 위치 증가.
            BitConverter.GetBytes(uUInt16).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += sizeof(UInt16);
        }

		/// <summary>
		/// Int16을 빈 버퍼에 쓴다.
		/// </summary>
		/// <param name="nInt16"></param>
		public void Encode2(Int16 nInt16)
        {
            Encode2((UInt16)nInt16);
        }

        public void EncodeAt2(UInt16 uUInt16, uint uOffset)
        {
            BitConverter.GetBytes(uUInt16).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeAt2(Int16 nInt16, uint uOffset)
        {
            BitConverter.GetBytes(nInt16).CopyTo(m_abOutBuff, uOffset);
        }

		/// <summary>
		/// UInt32을 빈 버퍼에 쓴다.
		/// </summary>
		/// <param name="uUInt32"></param>
		public void Encode4(UInt32 uUInt32)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, sizeof(UInt32));
            BitConverter.GetBytes(uUInt32).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += sizeof(UInt32);
        }

        public void EncodeFloat(float fFloat)
        {
            byte[] abyte = new byte[4];
            abyte = BitConverter.GetBytes(fFloat);
            EncodeBuffer(ref abyte, 4);
        }

        /// <summary>
        /// Int32을 빈 버퍼에 쓴다.
        /// </summary>
        /// <param name="nInt32"></param>
        public void Encode4(Int32 nInt32)
        {
            Encode4((UInt32)nInt32);
        }

        public void EncodeAt4(UInt32 uUInt32, uint uOffset)
        {
            BitConverter.GetBytes(uUInt32).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeAt4(Int32 nInt32, uint uOffset)
        {
            BitConverter.GetBytes(nInt32).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeBoolean(bool f)
        {
            Encode1(Convert.ToByte(f));
        }

		/// <summary>
		/// UInt64을 빈 버퍼에 쓴다.
		/// </summary>
		/// <param name="uUInt64"></param>
		public void Encode8(UInt64 uUInt64)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, sizeof(UInt64));
            BitConverter.GetBytes(uUInt64).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += sizeof(UInt64);
        }

		/// <summary>
		/// Int64을 빈 버퍼에 쓴다.
		/// </summary>
		/// <param name="nInt64"></param>
		public void Encode8(Int64 nInt64)
        {
            Encode8((UInt64)nInt64);
        }

        public void EncodeAt8(UInt64 uUInt64, uint uOffset)
        {
            BitConverter.GetBytes(uUInt64).CopyTo(m_abOutBuff, uOffset);
        }

        public void EncodeAt8(Int64 nInt64, uint uOffset)
        {
            BitConverter.GetBytes(nInt64).CopyTo(m_abOutBuff, uOffset);
        }

        /// <summary>
        /// 문자열을 빈 버퍼에 쓴다.
        /// </summary>
        /// <param name="sStr"></param>
        public void EncodeStr(string sStr)
        {
            if (sStr == null)
                sStr = string.Empty;

            // 스트링의 길이
            UInt16 uLen = (UInt16)sStr.Length;

            // 스트링 길이 + 1 ((ushort)스트링 길이 + 유니코드(2BYTE) * 스트링 길이), Inbuffer1s 만들기.
            uint uSize = (uint)(sizeof(UInt16) + uLen * sizeof(char));

            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, uSize);

            // 길이를 쓴다.
            BitConverter.GetBytes(uLen).CopyTo(m_abOutBuff, m_uOffset);
            m_uOffset += sizeof(UInt16);

            // string -> byte[](Unicode)로 바꾸고 inbuffer1에 쓴다.
            System.Text.Encoding.Unicode.GetBytes(sStr).CopyTo(m_abOutBuff, m_uOffset);
            // Encoding.Unicode emits 2 bytes per char, so this matches the byte count reserved in
            // uSize.
            m_uOffset += (uint)(uLen * sizeof(char));
        }

        public void EncodeDateTime(DateTime dtTime)
        {
            Encode2((Int16)dtTime.Year);
            Encode2((Int16)dtTime.Month);
            // DayOfWeek sits between Month and Day, so the reader must use this same order of
            // eight 2-byte fields, 16 bytes in all.
            Encode2((Int16)dtTime.DayOfWeek);
            Encode2((Int16)dtTime.Day);
            Encode2((Int16)dtTime.Hour);
            Encode2((Int16)dtTime.Minute);
            Encode2((Int16)dtTime.Second);
            Encode2((Int16)dtTime.Millisecond);
        }

		/// <summary>
		/// 버퍼를 빈 버퍼에 쓴다.
		/// </summary>
		/// <param name="pSrc"></param>
		/// <param name="uSize"></param>
		public void EncodeBuffer(ref byte[] pSrc, uint uSize)
        {
            Preparer.EnlargeBuffer(ref m_abOutBuff, m_uOffset, uSize);
            m_uOffset += Preparer.EncodeBuffer(ref pSrc, uSize, ref m_abOutBuff, m_uOffset);
        }

		/// <summary>
		/// 패킷 병합
		/// </summary>
		/// <param name="p"></param>
		/// <param name="q"></param>
		/// <returns></returns>
		public static OutPacket operator +(OutPacket p, OutPacket q)
        {
            // This appends only q's written bytes, including q's protocol code, and mutates p
            // instead of creating a new packet.
            p.EncodeBuffer(ref q.m_abOutBuff, q.m_uOffset);
            return p;
        }

		/// <summary>
		/// 패킷을 SocketBuffer 크기로 나눠서 Send 버퍼 만들고 SendBuffer에 담는다.
		/// </summary>
		/// <param name="lSendBuff"></param>
		/// <param name="uSeqBase"></param>
		/// <param name="uSeqKey"></param>
		public void Pack(List<byte[]> lSendBuff, UInt16 uSeqBase, UInt32 uSeqKey)
        {
            // 전체 버퍼 길이를 SocketBuffer 길이로 나눠서 잘라서 순차적으로 송신한다.
            uint uPayLoadLeft = Preparer.HEADER_SIZE + sizeof(UInt32) + m_uOffset;

            // 첫번째 보낼 패킷의 길이
            uint uPacketSize = Math.Min(uPayLoadLeft, (uint)Preparer.SOCKET_BUFFSIZE);

            // 보낼 패킷
            byte[] pSendBuff = new byte[uPacketSize];

            // 패킷의 앞에 시퀀스와 패킷의 길이를 쓴다.
            BitConverter.GetBytes((UInt16)(uSeqBase ^ ((uSeqKey >> 16) & 0xffff))).CopyTo(pSendBuff, 0);			
			// The length field counts the 4 zero bytes prepended below plus the written payload,
			// but not the header.
			BitConverter.GetBytes(m_uOffset + sizeof(UInt32)).CopyTo(pSendBuff, 2);                       

            // This copies the whole buffer, not just m_uOffset bytes; only the first chunk's share
            // of it is encrypted.
            byte[] pBuffer = new byte[sizeof(uint) + m_abOutBuff.Length];

            BitConverter.GetBytes(0).CopyTo(pBuffer, 0);                                                      
            m_abOutBuff.CopyTo(pBuffer, sizeof(uint));

			// The returned key chains into the next chunk, so chunks must be encrypted and sent in
			// list order.
			uSeqKey = EncDec.Encrypt(ref pSendBuff, Preparer.HEADER_SIZE, pBuffer, 0, uPacketSize - Preparer.HEADER_SIZE, uSeqKey);

			// 보낸 길이 저장
			uint uDataSize = uPacketSize - Preparer.HEADER_SIZE - sizeof(uint);

            // packet buffer를 SendBuff에 넣는다.
            lSendBuff.Add(pSendBuff);

			// Later chunks read straight from m_abOutBuff; the 4 zero bytes took up space only in
			// the first chunk, so this offset skips exactly the payload bytes already sent.
			uint uPayLoadOffset = uDataSize;             

			// 보낸 만큼 빼준다.
			while (0 < (uPayLoadLeft -= uPacketSize))
            {
                // 남은 페이로드 만큼 다시 들어갈지 프리어매블을 확인하고 넣는다.
				uPacketSize = Math.Min(uPayLoadLeft, (uint)Preparer.SOCKET_BUFFSIZE);
                // Each later chunk has no header; only the first chunk carries the sequence and
                // length.
                pSendBuff = new byte[uPacketSize];

                // 남은 페이로드 만큼을 다시 buff로 만든다.
				uSeqKey = EncDec.Encrypt(ref pSendBuff, 0, m_abOutBuff, uPayLoadOffset, uPacketSize, uSeqKey);

				// 보낸 길이 저장
				uPayLoadOffset += uPacketSize;

                // 이렇게 만든 버퍼를 SendBuff에 넣는다.
                lSendBuff.Add(pSendBuff);
            }
		}

    } 
}
