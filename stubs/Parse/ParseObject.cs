// Stand-in for the Parse .NET SDK (and the Parse server it talks to): ParseObject, one row of a
// backend class. An object is the client's own copy: changing it changes the server's row only
// when it is saved. Its tasks are complete when returned (faulted on failure).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseObject
    {
        private readonly Dictionary<string, object> data = new Dictionary<string, object>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
        public string ObjectId { get; set; }
        public DateTime? CreatedAt { get; private set; }

        /// <summary>A missing key throws KeyNotFoundException.</summary>
        public object this[string key]
        {
            get => data[key];
            set => data[key] = value;
        }

        /// <summary>
        /// The value as T: a number comes back as the number type asked for; a missing key
        /// or a value of another kind throws.
        /// </summary>
        public T Get<T>(string key)
        {
            object value = this[key];
            if (value is T typed)
                return typed;
            if (value == null && default(T) == null)
                return default;
            if (IsNumber(value) && IsNumber(typeof(T)))
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            throw new InvalidCastException($"'{key}' holds {value?.GetType().Name ?? "null"}, not {typeof(T).Name}");
        }

        private static bool IsNumber(object value)
        {
            return value != null && IsNumber(value.GetType());
        }

        private static bool IsNumber(Type type)
        {
            var code = Type.GetTypeCode(type);
            return code >= TypeCode.SByte && code <= TypeCode.Decimal;
        }

        /// <summary>
        /// A new object gets an objectId and createdAt; one with an objectId updates that row
        /// with its fields (faulting with ObjectNotFound when the row is gone).
        /// </summary>
        public virtual Task SaveAsync()
        {
            lock (ParseServer.Gate)
            {
                try
                {
                    var fields = data.ToDictionary(f => f.Key, f => ParseServer.Normalize(f.Value));
                    var rows = ParseServer.Rows(ClassName);
                    var now = DateTime.UtcNow;
                    Dictionary<string, object> row;
                    if (string.IsNullOrEmpty(ObjectId))
                    {
                        row = new Dictionary<string, object> { ["objectId"] = ParseServer.NewObjectId(rows), ["createdAt"] = now };
                        rows.Add(row);
                    }
                    else
                    {
                        row = FindRow(rows) ?? throw ParseServer.NotFound($"No {ClassName} object with id {ObjectId}");
                    }
                    foreach (var field in fields)
                        row[field.Key] = field.Value;
                    row["updatedAt"] = now;
                    ParseServer.Save();
                    ObjectId = (string)row["objectId"];
                    CreatedAt = (DateTime?)ParseServer.ToClient(row["createdAt"]);
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            }
        }

        public Task DeleteAsync()
        {
            lock (ParseServer.Gate)
            {
                try
                {
                    var rows = ParseServer.Rows(ClassName);
                    if (!rows.Remove(FindRow(rows)))
                        throw ParseServer.NotFound($"No {ClassName} object with id {ObjectId}");
                    ParseServer.Save();
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            }
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        private Dictionary<string, object> FindRow(List<Dictionary<string, object>> rows)
        {
            return rows.Find(r => Equals(r["objectId"], ObjectId));
        }

        /// <summary>The row as the server would keep it (no hidden fields).</summary>
        internal Dictionary<string, object> ToRow()
        {
            var row = new Dictionary<string, object> { ["objectId"] = ObjectId, ["createdAt"] = ParseServer.Normalize(CreatedAt) };
            foreach (var field in data)
                row[field.Key] = ParseServer.Normalize(field.Value);
            return row;
        }

        /// <summary>
        /// The client's copy of a server row: only the selected keys when some are given, never
        /// the server's hidden fields (names starting with "_").
        /// </summary>
        internal static ParseObject FromRow(string className, Dictionary<string, object> row, ICollection<string> keys = null)
        {
            var obj = className == "_User" ? new ParseUser() : new ParseObject(className);
            obj.ObjectId = row["objectId"] as string;
            obj.CreatedAt = ParseServer.ToClient(row.GetValueOrDefault("createdAt")) as DateTime?;
            foreach (var field in row)
            {
                bool reserved = field.Key == "objectId" || field.Key == "createdAt" || field.Key == "updatedAt";
                if (!reserved && !field.Key.StartsWith("_") && (keys == null || keys.Contains(field.Key)))
                    obj.data[field.Key] = ParseServer.ToClient(field.Value);
            }
            return obj;
        }
    }
}
