using System;
using System.Collections.Generic;
using FenteNo;

namespace SocketAgent
{
	/// <summary>
	/// The wire format of the game protocol. Every packet is an 8 byte head followed by its data:
	///   byte   cbVersion   Def.SOCKET_VER
	///   byte   cbCheckCode low byte of the sum of the plain data bytes
	///   ushort wPacketSize head plus data, at most HeadSize + Def.SOCKET_PACKET
	///   ushort wMainCmdID
	///   ushort wSubCmdID
	/// all little endian. The data travels XORed with the bytes of Def.g_dwPacketKey in turn.
	/// Data longer than Def.SOCKET_PACKET goes as big data: (MDM_KN_BIGDATA, SUB_KN_BIGDATA_BEGIN)
	/// carrying the real main and sub command, numbered pieces (MDM_KN_BIGDATA, 0, 1, ...) and
	/// (MDM_KN_BIGDATA, SUB_KN_BIGDATA_FINISH).
	/// </summary>
	public static class Packet
	{
		public const int HeadSize = 8;

		/// <summary>
		/// The packets, ready to send, that carry one command with its data.
		/// </summary>
		public static List<byte[]> Pack(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, int wDataSize)
		{
			List<byte[]> packets = new List<byte[]>();
			int max = (int)Def.SOCKET_PACKET;
			if (wDataSize <= max)
			{
				packets.Add(PackOne(wMainCmdID, wSubCmdID, cbData, 0, wDataSize));
				return packets;
			}

			byte[] begin = new byte[8];
			BitConverter.GetBytes(wMainCmdID).CopyTo(begin, 0);
			BitConverter.GetBytes(wSubCmdID).CopyTo(begin, 2);
			BitConverter.GetBytes(wDataSize).CopyTo(begin, 4);
			packets.Add(PackOne(Def.MDM_KN_BIGDATA, Def.SUB_KN_BIGDATA_BEGIN, begin, 0, begin.Length));
			ushort index = 0;
			for (int offset = 0; offset < wDataSize; offset += max)
			{
				packets.Add(PackOne(Def.MDM_KN_BIGDATA, index++, cbData, offset, Math.Min(max, wDataSize - offset)));
			}
			packets.Add(PackOne(Def.MDM_KN_BIGDATA, Def.SUB_KN_BIGDATA_FINISH, null, 0, 0));
			return packets;
		}

		private static byte[] PackOne(ushort wMainCmdID, ushort wSubCmdID, byte[] cbData, int offset, int size)
		{
			byte[] packet = new byte[HeadSize + size];
			byte check = 0;
			for (int i = 0; i < size; i++)
			{
				byte b = cbData[offset + i];
				check += b;
				packet[HeadSize + i] = (byte)(b ^ KeyByte(i));
			}
			packet[0] = Def.SOCKET_VER;
			packet[1] = check;
			BitConverter.GetBytes((ushort)packet.Length).CopyTo(packet, 2);
			BitConverter.GetBytes(wMainCmdID).CopyTo(packet, 4);
			BitConverter.GetBytes(wSubCmdID).CopyTo(packet, 6);
			return packet;
		}

		private static byte KeyByte(int i)
		{
			return (byte)(Def.g_dwPacketKey >> ((i % 4) * 8));
		}

		/// <summary>
		/// Collects received bytes and hands out whole commands, big data already joined.
		/// </summary>
		public class Reader
		{
			private byte[] _buffer = new byte[Def.SOCKET_BUFFER * 2];
			private int _length;
			private ushort _bigMain;
			private ushort _bigSub;
			private byte[] _bigData;
			private int _bigLength;

			public void Append(byte[] data, int start, int count)
			{
				if (_length + count > _buffer.Length)
				{
					Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _length + count));
				}
				Buffer.BlockCopy(data, start, _buffer, _length, count);
				_length += count;
			}

			/// <summary>
			/// False when no whole command is buffered yet; throws on a packet that is not ours.
			/// </summary>
			public bool Next(out ushort wMainCmdID, out ushort wSubCmdID, out byte[] cbData)
			{
				while (true)
				{
					wMainCmdID = 0;
					wSubCmdID = 0;
					cbData = null;
					if (_length < HeadSize)
					{
						return false;
					}
					int size = BitConverter.ToUInt16(_buffer, 2);
					if (_buffer[0] != Def.SOCKET_VER || size < HeadSize || size > HeadSize + Def.SOCKET_PACKET)
					{
						throw new InvalidOperationException("bad packet head, version " + _buffer[0] + ", size " + size);
					}
					if (_length < size)
					{
						return false;
					}
					wMainCmdID = BitConverter.ToUInt16(_buffer, 4);
					wSubCmdID = BitConverter.ToUInt16(_buffer, 6);
					cbData = new byte[size - HeadSize];
					byte check = 0;
					for (int i = 0; i < cbData.Length; i++)
					{
						cbData[i] = (byte)(_buffer[HeadSize + i] ^ KeyByte(i));
						check += cbData[i];
					}
					if (check != _buffer[1])
					{
						throw new InvalidOperationException("bad packet check code, command " + wMainCmdID + "," + wSubCmdID);
					}
					Buffer.BlockCopy(_buffer, size, _buffer, 0, _length - size);
					_length -= size;

					if (wMainCmdID != Def.MDM_KN_BIGDATA)
					{
						return true;
					}
					if (wSubCmdID == Def.SUB_KN_BIGDATA_BEGIN)
					{
						_bigMain = BitConverter.ToUInt16(cbData, 0);
						_bigSub = BitConverter.ToUInt16(cbData, 2);
						_bigData = new byte[BitConverter.ToInt32(cbData, 4)];
						_bigLength = 0;
					}
					else if (wSubCmdID == Def.SUB_KN_BIGDATA_FINISH)
					{
						if (_bigData == null || _bigLength != _bigData.Length)
						{
							throw new InvalidOperationException("big data incomplete");
						}
						wMainCmdID = _bigMain;
						wSubCmdID = _bigSub;
						cbData = _bigData;
						_bigData = null;
						return true;
					}
					else
					{
						if (_bigData == null || _bigLength + cbData.Length > _bigData.Length)
						{
							throw new InvalidOperationException("big data piece out of place");
						}
						Buffer.BlockCopy(cbData, 0, _bigData, _bigLength, cbData.Length);
						_bigLength += cbData.Length;
					}
				}
			}
		}
	}
}
