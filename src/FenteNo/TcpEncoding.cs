/*
 * Converts between strings and bytes using the encoding chosen at construction, switching on the
 * enum to pick the matching System.Text.Encoding. An enum value outside the four members logs a
 * message and makes either method return null. Both methods are virtual, and the protected
 * parameterless constructor leaves the choice at Default for subclasses.
 */
using UnityEngine;
using System.Text;

namespace FenteNo
{
public class TcpEncoding{

	public enum EncodingMothord
	{
		Default = 0,
		Unicode = 1,
		UTF8 = 2,
		ASCII = 3,
	};
	EncodingMothord _encodingMothord;
	protected TcpEncoding(){
	}
	public TcpEncoding(EncodingMothord encodingMothord){
		this._encodingMothord = encodingMothord;
	}
	/// <summary>
	/// Decodes size bytes starting at index start, not the whole array.
	/// </summary>
	public virtual string GetEncodingString(byte[] dataBytes, int start, int size) {
		switch (this._encodingMothord) {
		case EncodingMothord.Default :
			return Encoding.Default.GetString(dataBytes, start, size);
		case EncodingMothord.Unicode :
			return Encoding.Unicode.GetString(dataBytes, start, size);
		case EncodingMothord.UTF8 : 
			return Encoding.UTF8.GetString(dataBytes, start, size);
		case EncodingMothord.ASCII :
			return Encoding.ASCII.GetString(dataBytes, start, size);
		default :
			Debug.Log("non-defined encoding format!");
			return null;
		}
	}
	public virtual byte[] GetTextBytes(string datagram) {
		// The buffer is sized by the UTF8 byte count, except for Unicode which is sized by its
		// own count, so another encoding that needs more bytes than UTF8 throws when writing.
		byte[] dataBytes = new byte[Encoding.UTF8.GetBytes(datagram).Length];
		if (dataBytes.Length > 0) dataBytes[0] = (byte)'U';
		switch (this._encodingMothord) {
		case EncodingMothord.Default :
			Encoding.Default.GetBytes(datagram, 0, datagram.Length, dataBytes, 0);
			return dataBytes;
		case EncodingMothord.Unicode :
			dataBytes = new byte[Encoding.Unicode.GetByteCount(datagram)];
			Encoding.Unicode.GetBytes(datagram, 0, datagram.Length, dataBytes, 0);
			return dataBytes;
		case EncodingMothord.UTF8 :
			// UTF8 fills the buffer exactly, because the buffer length came from the same
			// encoding.
			Encoding.UTF8.GetBytes(datagram, 0, datagram.Length, dataBytes, 0);
			return dataBytes;
		case EncodingMothord.ASCII :
			Encoding.ASCII.GetBytes(datagram, 0, datagram.Length, dataBytes, 0);
			return dataBytes;
		default :
			Debug.Log("non-defined encoding format!");
			return null;
		}
	}
}
}
