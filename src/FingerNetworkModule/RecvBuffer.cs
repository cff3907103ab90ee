using System;

namespace FingerNetworkModule {
	/// <summary>
	/// 수신 버퍼
	/// </summary>
	class RecvBuffer {
		/// <summary>
		/// 수신 패킷 저장 버퍼
		/// </summary>
		byte[] m_Buff = null;

		/// <summary>
		/// 수신 패킷 처리 완료한 버퍼의 위치.
		/// </summary>
		public int Position { get; set; }

		/// <summary>
		/// 수신 패킷 길이.
		/// </summary>
		public int Length { get; set; }

		public int BytesAvalable => Length - Position;

		/// <summary>
		/// 생성자
		/// </summary>
		/// <param name="capacity"></param>
		public RecvBuffer(int capacity)
		{
			m_Buff = new byte[capacity];

			Position = 0;
            Length = 0;
        }

		/// <summary>
		/// 수신한 패킷 처리가 모두 끝나면 버퍼 클리어
		/// </summary>
        public void Clear()
        {
            Position = 0;
            Length = 0;
        }

		/// <summary>
		/// 수신 받은 패킷 저장
		/// </summary>
		/// <param name="bytes"></param>
		/// <param name="length"></param>
        public void Add(byte[] bytes, int length)
		{
			if (Position == Length)
			{
				// 처리가 완료된 상태이면 버퍼를 지운다.
				Clear();
			}
			else if (Position > 0)
			{
				// 처리하지 않은 데이터를 버퍼 앞으로 옮긴다.
				Array.Copy(m_Buff, Position, m_Buff, 0, Length - Position);
				Length -= Position;
				Position = 0;
			}

			Array.Copy(bytes, 0, m_Buff, Length, length);
			Length += length;
		}

		/// <summary>
		/// 수신 버퍼 반환
		/// </summary>
		/// <returns></returns>
        public byte[] GetBuffer()
        {
            return m_Buff;
        }

		/// <summary>
		/// 버퍼의 데이터를 bytes에 카피하고 버퍼 포지션을 이동시킴.
		/// </summary>
		public void ReadBytes(ref byte[] bytes, int size)
		{      
			Array.Copy(m_Buff, Position, bytes, 0, size);      
			Position += size;
		}
	}
}
