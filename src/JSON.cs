using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// A JSON object as the server sends it. fields holds strings, bools, numbers (long, or double
/// when not whole), null, JSON for nested objects and List&lt;object&gt; for arrays. The readers are
/// lenient: a missing key gives 0, "", false, an empty JSON or an empty array; "5" reads as 5 and
/// 1, "1" or "true" as true.
/// </summary>
public class JSON {

	public Dictionary<string, object> fields = new Dictionary<string, object>();

	public JSON() {
	}

	/// <summary>
	/// Text that is not a JSON object (an error page, an empty reply) gives an empty JSON.
	/// </summary>
	public JSON(string text) {
		try {
			using (JsonDocument document = JsonDocument.Parse(text ?? string.Empty)) {
				JSON json = Read(document.RootElement) as JSON;
				if (json != null) fields = json.fields;
			}
		} catch (JsonException) {
		}
	}

	public int ToInt(string key) {
		return (int)As(Get(key), typeof(int));
	}

	public float ToFloat(string key) {
		return (float)As(Get(key), typeof(float));
	}

	public bool ToBoolean(string key) {
		return (bool)As(Get(key), typeof(bool));
	}

	public string ToString(string key) {
		return (string)As(Get(key), typeof(string));
	}

	public JSON ToJSON(string key) {
		return (JSON)As(Get(key), typeof(JSON));
	}

	/// <summary>
	/// T is int, float, bool, string, JSON or an array of these (int[] for a grid).
	/// </summary>
	public T[] ToArray<T>(string key) {
		return (T[])As(Get(key), typeof(T[]));
	}

	/// <summary>
	/// The object as JSON text; values added by code (strings, numbers, bools, JSON, arrays,
	/// lists, dictionaries) are written as JSON too.
	/// </summary>
	public string serialized {
		get { return Serialize(this); }
	}

	object Get(string key) {
		object value;
		return fields.TryGetValue(key, out value) ? value : null;
	}

	static object As(object value, Type type) {
		if (type == typeof(int)) return (int)ToNumber(value);
		if (type == typeof(float)) return (float)ToNumber(value);
		if (type == typeof(bool)) {
			bool flag;
			if (value is bool) return value;
			if (value is string && bool.TryParse((string)value, out flag)) return flag;
			return ToNumber(value) != 0;
		}
		if (type == typeof(string)) {
			if (value == null) return string.Empty;
			if (value is bool) return (bool)value ? "true" : "false";
			if (value is JSON || value is IEnumerable && !(value is string)) return Serialize(value);
			return Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		if (type == typeof(JSON)) return value as JSON ?? new JSON();
		if (type.IsArray) {
			IList list = value as IList ?? new object[0];
			Array array = Array.CreateInstance(type.GetElementType(), list.Count);
			for (int i = 0; i < list.Count; i++) {
				array.SetValue(As(list[i], type.GetElementType()), i);
			}
			return array;
		}
		return value;
	}

	static double ToNumber(object value) {
		double number;
		if (value is bool) return (bool)value ? 1 : 0;
		if (value is string) {
			return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
		}
		TypeCode code = Convert.GetTypeCode(value);
		return code >= TypeCode.SByte && code <= TypeCode.Decimal ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : 0;
	}

	static object Read(JsonElement element) {
		switch (element.ValueKind) {
			case JsonValueKind.Object:
				JSON json = new JSON();
				foreach (JsonProperty property in element.EnumerateObject()) {
					json.fields[property.Name] = Read(property.Value);
				}
				return json;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(Read(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long whole;
				return element.TryGetInt64(out whole) ? (object)whole : element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	static string Serialize(object value) {
		using (MemoryStream stream = new MemoryStream()) {
			// Relaxed escaping keeps texts such as "&" or non-Latin letters readable.
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				Write(writer, value);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	static void Write(Utf8JsonWriter writer, object value) {
		// Enums give the type code of their number, so they are written as numbers.
		switch (Convert.GetTypeCode(value)) {
			case TypeCode.Empty:
			case TypeCode.DBNull:
				writer.WriteNullValue();
				return;
			case TypeCode.Boolean:
				writer.WriteBooleanValue((bool)value);
				return;
			case TypeCode.SByte:
			case TypeCode.Byte:
			case TypeCode.Int16:
			case TypeCode.UInt16:
			case TypeCode.Int32:
			case TypeCode.UInt32:
			case TypeCode.Int64:
				writer.WriteNumberValue(Convert.ToInt64(value));
				return;
			case TypeCode.UInt64:
				writer.WriteNumberValue(Convert.ToUInt64(value));
				return;
			case TypeCode.Single:
				writer.WriteNumberValue((float)value);
				return;
			case TypeCode.Double:
				writer.WriteNumberValue((double)value);
				return;
			case TypeCode.Decimal:
				writer.WriteNumberValue((decimal)value);
				return;
			case TypeCode.Object:
				if (value is JSON) value = ((JSON)value).fields;
				if (value is IDictionary) {
					writer.WriteStartObject();
					foreach (DictionaryEntry entry in (IDictionary)value) {
						writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
						Write(writer, entry.Value);
					}
					writer.WriteEndObject();
					return;
				}
				if (value is IEnumerable) {
					writer.WriteStartArray();
					foreach (object item in (IEnumerable)value) {
						Write(writer, item);
					}
					writer.WriteEndArray();
					return;
				}
				break;
		}
		writer.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
	}
}
