// Stand-in for the EDJson library: JSON text to and from Dictionary<string, object> / List<object> / long / double / string / bool / null, parsing through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace EDJson
{
	public static class Json
	{
		/// <summary>Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integers long,
		/// other numbers double. Null or malformed text gives null.</summary>
		static readonly JsonDocumentOptions Options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		public static object Deserialize(string json)
		{
			if (json == null)
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, Options))
					return ToObject(doc.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dic = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dic[p.Name] = ToObject(p.Value);
					return dic;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToObject(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if (e.TryGetInt64(out l))
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null)
				sb.Append("null");
			else if (value is string || value is char)
				WriteString(sb, value.ToString());
			else if (value is bool)
				sb.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				IDictionary dic = (IDictionary)value;
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry kv in dic)
				{
					if (!first)
						sb.Append(',');
					WriteString(sb, kv.Key.ToString());
					sb.Append(':');
					Write(sb, kv.Value);
					first = false;
				}
				sb.Append('}');
			}
			else if (value is IList)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IList)value)
				{
					if (!first)
						sb.Append(',');
					Write(sb, item);
					first = false;
				}
				sb.Append(']');
			}
			else if (value is float)
				sb.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is double || value is decimal)
				sb.Append(Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			else if (value is int || value is uint || value is long || value is ulong
				|| value is short || value is ushort || value is byte || value is sbyte)
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else
				WriteString(sb, value.ToString());
		}

		static void WriteString(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
