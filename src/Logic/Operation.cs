/*
 * Packs alternating key and value arguments into a single LPC mapping value for protocol use.
 */
using System;
using Logic.LPC;

namespace Logic
{
	/// <summary>
	/// 封装协议返回值的定义
	/// </summary>
	public class Operation
	{
		public static LPCValue PackArgs(params Object[] args)
		{
			LPCValue mapping = LPCValueFactory.CreateMapping();
			// Steps two at a time, so PackArgs("hp", 5, "name", "a") yields a mapping of hp to 5
			// and name to "a".
			for (int i = 0; i < args.Length; i += 2)
			{
				string key = args[i] as string;
				object val = args[i + 1];
				if (val is int)
				{
					mapping.AsMapping.Add(key, LPCValueFactory.Create((int)val));
				}
				else if (val is string)
				{
					mapping.AsMapping.Add(key, LPCValueFactory.Create(val as string));
				}
				else if (val is float)
				{
					mapping.AsMapping.Add(key, LPCValueFactory.Create((float)val));
				}
				else
				{
					// Values that are not int, string or float are added through an as-cast to
					// LPCValue.
					mapping.AsMapping.Add(key, val as LPCValue);
				}
			}
			return mapping;
		}
	}
}
