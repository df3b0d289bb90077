// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredTypes: the value is kept XOR-encoded with a per-value random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	/// <summary>
	/// Unlike the toolkit's obscured types, this stub reports nothing to a cheating detector; it
	/// only hides the value by XOR with a new random key on each assignment.
	/// </summary>
	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		private readonly int cryptoKey;
		private readonly int hiddenValue;

		private ObscuredInt(int value)
		{
			cryptoKey = Random.Shared.Next(1, int.MaxValue);
			hiddenValue = value ^ cryptoKey;
		}

		private int Decrypt() { return hiddenValue ^ cryptoKey; }

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.Decrypt(); }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.Decrypt() + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.Decrypt() - 1); }

		public bool Equals(ObscuredInt other) { return Decrypt() == other.Decrypt(); }
		public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
		public override int GetHashCode() { return Decrypt().GetHashCode(); }
		public override string ToString() { return Decrypt().ToString(); }
		public string ToString(string format) { return Decrypt().ToString(format); }
	}

	public struct ObscuredFloat : IEquatable<ObscuredFloat>
	{
		private readonly int cryptoKey;
		private readonly int hiddenValue;

		private ObscuredFloat(float value)
		{
			cryptoKey = Random.Shared.Next(1, int.MaxValue);
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ cryptoKey;
		}

		private float Decrypt() { return BitConverter.Int32BitsToSingle(hiddenValue ^ cryptoKey); }

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.Decrypt(); }
		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.Decrypt() + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.Decrypt() - 1f); }

		public bool Equals(ObscuredFloat other) { return Decrypt().Equals(other.Decrypt()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat o && Equals(o); }
		public override int GetHashCode() { return Decrypt().GetHashCode(); }
		public override string ToString() { return Decrypt().ToString(); }
		public string ToString(string format) { return Decrypt().ToString(format); }
	}
}
