using System.Collections.Generic;

namespace Logic.LPC
{
	/// <summary>
	/// A protocol value: an int, a float, a string or a mapping of names to values.
	/// </summary>
	public class LPCValue
	{
		private object _value;

		public LPCValue(object value)
		{
			_value = value;
		}

		public LPCMapping AsMapping
		{
			get { return _value as LPCMapping; }
		}
	}

	public class LPCMapping : Dictionary<string, LPCValue>
	{
	}

	public static class LPCValueFactory
	{
		public static LPCValue CreateMapping()
		{
			return new LPCValue(new LPCMapping());
		}

		public static LPCValue Create(int val)
		{
			return new LPCValue(val);
		}

		public static LPCValue Create(float val)
		{
			return new LPCValue(val);
		}

		public static LPCValue Create(string val)
		{
			return new LPCValue(val);
		}
	}
}
