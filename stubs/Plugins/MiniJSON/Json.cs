// Stand-in for MiniJSON: JSON text to and from Dictionary<string,object> / List<object> / string / long / double / bool trees.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json), new JsonReaderOptions { AllowTrailingCommas = true });
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
				{
					return Convert(doc.RootElement);
				}
			}
			catch (Exception ex) when (ex is JsonException || ex is ArgumentException || ex is InvalidOperationException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						dict[p.Name] = Convert(p.Value);
					}
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Convert(item));
					}
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					long l;
					// A number with no '.', 'e' or 'E' that fits a long becomes a long, and any
					// other number becomes a double, so "1e5" gives 100000.0. MiniJSON instead
					// reads every number without '.' as a long and gives 0 when that parse fails.
					if (raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && long.TryParse(raw, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l))
					{
						return l;
					}
					return double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture);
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
			var sb = new StringBuilder();
			Write(sb, obj);
			return sb.ToString();
		}

		static void Write(StringBuilder sb, object value)
		{
			if (value == null)
			{
				sb.Append("null");
			}
			else if (value is string s)
			{
				WriteString(sb, s);
			}
			else if (value is bool b)
			{
				sb.Append(b ? "true" : "false");
			}
			else if (value is IDictionary dict)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dict)
				{
					if (!first)
					{
						sb.Append(',');
					}
					WriteString(sb, entry.Key.ToString());
					sb.Append(':');
					Write(sb, entry.Value);
					first = false;
				}
				sb.Append('}');
			}
			else if (value is IList list)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in list)
				{
					if (!first)
					{
						sb.Append(',');
					}
					Write(sb, item);
					first = false;
				}
				sb.Append(']');
			}
			else if (value is char c)
			{
				WriteString(sb, c.ToString());
			}
			else if (value is float f)
			{
				sb.Append(f.ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is double || value is decimal)
			{
				sb.Append(System.Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture));
			}
			else if (value is int || value is uint || value is long || value is ulong || value is short || value is ushort || value is byte || value is sbyte)
			{
				sb.Append(System.Convert.ToString(value, CultureInfo.InvariantCulture));
			}
			else
			{
				WriteString(sb, value.ToString());
			}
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
						if (c >= 32 && c <= 126)
						{
							sb.Append(c);
						}
						else
						{
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						}
						break;
				}
			}
			sb.Append('"');
		}
	}
}
