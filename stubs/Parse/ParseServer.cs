// Stand-in for the Parse .NET SDK and the Parse server it talks to: the server's side, run in
// this process. Its rows live in memory and in one JSON file (DataFile), written after each
// change; a first start with no such file loads the seed (stubs/Parse/seed.json, copied beside
// the program as parse-seed.json). Dates and geo points keep Parse's type tags in the file:
// {"__type":"Date","iso":...} and {"__type":"GeoPoint","latitude":...,"longitude":...}; the seed
// may give a date as {"__type":"Date","daysFromNow":...}, counted from the first start.
// One lock (Gate) guards the rows and the signed-in user, so background tasks may call in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Parse
{
    public static class ParseServer
    {
        private static string dataFile = "parse-server.json";
        private static string currentUserFile = "parse-current-user.json";
        private static Dictionary<string, List<Dictionary<string, object>>> classes;

        internal static readonly object Gate = new object();

        /// <summary>
        /// The JSON file with the server's rows; a relative path is taken from the working
        /// directory. Setting it drops the rows held in memory, so the next call loads the file.
        /// </summary>
        public static string DataFile
        {
            get => dataFile;
            set { lock (Gate) { dataFile = value; classes = null; } }
        }

        /// <summary>
        /// The device's file keeping the signed-in user between runs. Setting it forgets the user
        /// held in memory, so the next ParseUser.CurrentUser reads the file.
        /// </summary>
        public static string CurrentUserFile
        {
            get => currentUserFile;
            set { lock (Gate) { currentUserFile = value; ParseUser.Forget(); } }
        }

        /// <summary>The rows of a class, in the order they were added. Call inside the lock.</summary>
        internal static List<Dictionary<string, object>> Rows(string className)
        {
            if (classes == null)
                classes = Load();
            if (!classes.TryGetValue(className, out var rows))
                classes[className] = rows = new List<Dictionary<string, object>>();
            return rows;
        }

        private static Dictionary<string, List<Dictionary<string, object>>> Load()
        {
            string file = File.Exists(DataFile) ? DataFile : Path.Combine(AppContext.BaseDirectory, "parse-seed.json");
            var loaded = new Dictionary<string, List<Dictionary<string, object>>>();
            if (File.Exists(file))
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(file));
                foreach (var cls in doc.RootElement.EnumerateObject())
                    loaded[cls.Name] = cls.Value.EnumerateArray().Select(ReadRow).ToList();
            }
            return loaded;
        }

        /// <summary>Writes every row to DataFile. Call inside the lock after a change.</summary>
        internal static void Save()
        {
            WriteFile(DataFile, w =>
            {
                w.WriteStartObject();
                foreach (var cls in classes.Where(c => c.Value.Count > 0))
                {
                    w.WriteStartArray(cls.Key);
                    foreach (var row in cls.Value)
                        WriteRow(w, row);
                    w.WriteEndArray();
                }
                w.WriteEndObject();
            });
        }

        internal static Dictionary<string, object> ReadRowFile(string path)
        {
            using var doc = JsonDocument.Parse(File.ReadAllText(path));
            return ReadRow(doc.RootElement);
        }

        internal static void WriteRowFile(string path, Dictionary<string, object> row)
        {
            WriteFile(path, w => WriteRow(w, row));
        }

        private static void WriteFile(string path, Action<Utf8JsonWriter> write)
        {
            string full = Path.GetFullPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            var options = new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var stream = File.Create(full + ".tmp"))
            using (var writer = new Utf8JsonWriter(stream, options))
                write(writer);
            File.Move(full + ".tmp", full, true);
        }

        private static Dictionary<string, object> ReadRow(JsonElement element)
        {
            return element.EnumerateObject().ToDictionary(p => p.Name, p => ReadValue(p.Value));
        }

        private static object ReadValue(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Null: return null;
            }
            string type = e.ValueKind == JsonValueKind.Object && e.TryGetProperty("__type", out var t) ? t.GetString() : null;
            if (type == "Date" && e.TryGetProperty("daysFromNow", out var days)) // the seed's trips lie ahead of the first start
                return DateTime.UtcNow.AddDays(days.GetDouble());
            if (type == "Date")
                return DateTime.Parse(e.GetProperty("iso").GetString(), CultureInfo.InvariantCulture,
                    DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
            if (type == "GeoPoint")
                return new ParseGeoPoint(e.GetProperty("latitude").GetDouble(), e.GetProperty("longitude").GetDouble());
            throw new InvalidDataException("Unsupported value in the Parse data file: " + e.GetRawText());
        }

        private static void WriteRow(Utf8JsonWriter w, Dictionary<string, object> row)
        {
            w.WriteStartObject();
            foreach (var field in row)
            {
                w.WritePropertyName(field.Key);
                switch (field.Value)
                {
                    case null: w.WriteNullValue(); break;
                    case string s: w.WriteStringValue(s); break;
                    case bool b: w.WriteBooleanValue(b); break;
                    case long l: w.WriteNumberValue(l); break;
                    case double d:
                        // keeps a whole double a double when read back (1.0, not 1)
                        string text = d.ToString("R", CultureInfo.InvariantCulture);
                        w.WriteRawValue(text.IndexOfAny(new[] { '.', 'E' }) < 0 ? text + ".0" : text);
                        break;
                    case DateTime date:
                        w.WriteStartObject();
                        w.WriteString("__type", "Date");
                        w.WriteString("iso", date.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture));
                        w.WriteEndObject();
                        break;
                    case ParseGeoPoint point:
                        w.WriteStartObject();
                        w.WriteString("__type", "GeoPoint");
                        w.WriteNumber("latitude", point.Latitude);
                        w.WriteNumber("longitude", point.Longitude);
                        w.WriteEndObject();
                        break;
                }
            }
            w.WriteEndObject();
        }

        /// <summary>
        /// The server's form of a value: whole numbers as long, other numbers as double, dates in
        /// UTC. Other types than these, strings, bools and geo points are refused.
        /// </summary>
        internal static object Normalize(object value)
        {
            switch (value)
            {
                case null:
                case string _:
                case bool _:
                case ParseGeoPoint _:
                    return value;
                case DateTime date:
                    return date.ToUniversalTime();
                case float _:
                case double _:
                case decimal _:
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                case sbyte _: case byte _: case short _: case ushort _:
                case int _: case uint _: case long _: case ulong _:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
            throw new ArgumentException("Parse cannot store a " + value.GetType().Name);
        }

        /// <summary>The client's form of a stored value: dates in local time.</summary>
        internal static object ToClient(object value)
        {
            return value is DateTime date ? date.ToLocalTime() : value;
        }

        /// <summary>Orders two values of one kind (numbers, strings, dates, bools); null when they cannot be compared.</summary>
        internal static int? Compare(object a, object b)
        {
            a = Normalize(a);
            b = Normalize(b);
            if (a is long x && b is long y) return x.CompareTo(y);
            if ((a is long || a is double) && (b is long || b is double))
                return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
            if (a is string s && b is string t) return string.CompareOrdinal(s, t);
            if (a is DateTime d && b is DateTime e) return d.CompareTo(e);
            if (a is bool p && b is bool q) return p.CompareTo(q);
            if (a == null && b == null) return 0;
            return null;
        }

        internal static string NewObjectId(List<Dictionary<string, object>> rows)
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            string id;
            do
                id = new string(Enumerable.Range(0, 10).Select(_ => chars[Random.Shared.Next(chars.Length)]).ToArray());
            while (rows.Any(r => Equals(r["objectId"], id)));
            return id;
        }

        internal static ParseException NotFound(string message)
        {
            return new ParseException(ParseException.ErrorCode.ObjectNotFound, message);
        }
    }
}
