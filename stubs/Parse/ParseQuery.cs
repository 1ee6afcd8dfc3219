// Stand-in for the Parse .NET SDK (and the Parse server it talks to): ParseQuery, run by the
// in-process server. Each Where/Order/Select call changes this query and returns it, so both
// chained calls and plain statements on one query add up. Results are copies of the rows, at
// most 100 (the server's default limit); the tasks are complete when returned.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
    public class ParseQuery<T> where T : ParseObject
    {
        private const int Limit = 100;

        private readonly string className;
        private readonly List<Func<Dictionary<string, object>, bool>> filters = new List<Func<Dictionary<string, object>, bool>>();
        private string orderKey;
        private bool descending;
        private List<string> selectedKeys;

        internal ParseQuery(string className)
        {
            this.className = className;
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            return Where(key, v => ParseServer.Compare(v, value) == 0);
        }

        public ParseQuery<T> WhereGreaterThanOrEqualTo(string key, object value)
        {
            return Where(key, v => ParseServer.Compare(v, value) >= 0);
        }

        public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
        {
            return Where(key, v => ParseServer.Compare(v, value) <= 0);
        }

        /// <summary>Rows whose string field holds the given text anywhere in it.</summary>
        public ParseQuery<T> WhereContains(string key, string substring)
        {
            return Where(key, v => v is string s && s.Contains(substring, StringComparison.Ordinal));
        }

        public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
        {
            var list = values.Cast<object>().ToList();
            return Where(key, v => list.Any(x => ParseServer.Compare(v, x) == 0));
        }

        public ParseQuery<T> OrderBy(string key)
        {
            orderKey = key;
            descending = false;
            return this;
        }

        public ParseQuery<T> OrderByDescending(string key)
        {
            orderKey = key;
            descending = true;
            return this;
        }

        /// <summary>Returned objects hold only the selected keys (and objectId, createdAt).</summary>
        public ParseQuery<T> Select(string key)
        {
            (selectedKeys ??= new List<string>()).Add(key);
            return this;
        }

        public Task<IEnumerable<T>> FindAsync()
        {
            return Run(() => (IEnumerable<T>)Matches().Take(Limit).Select(Copy).ToList());
        }

        /// <summary>Faults with ParseException ObjectNotFound when no row has that id.</summary>
        public Task<T> GetAsync(string objectId)
        {
            return Run(() => Matches().Where(r => Equals(r["objectId"], objectId)).Select(Copy).FirstOrDefault()
                ?? throw ParseServer.NotFound($"No {className} object with id {objectId}"));
        }

        /// <summary>The first match, or null when nothing matches.</summary>
        public Task<T> FirstAsync()
        {
            return Run(() => Matches().Select(Copy).FirstOrDefault());
        }

        public Task<T> FirstOrDefaultAsync()
        {
            return FirstAsync();
        }

        private ParseQuery<T> Where(string key, Func<object, bool> test)
        {
            filters.Add(row => row.TryGetValue(key, out object value) && test(value));
            return this;
        }

        private IEnumerable<Dictionary<string, object>> Matches()
        {
            var rows = ParseServer.Rows(className).Where(r => filters.All(f => f(r)));
            if (orderKey == null)
                return rows;
            // rows without the key come first; values that cannot be compared keep their order
            var comparer = Comparer<object>.Create((a, b) =>
                a == null ? (b == null ? 0 : -1) : b == null ? 1 : ParseServer.Compare(a, b) ?? 0);
            object Key(Dictionary<string, object> r) => r.GetValueOrDefault(orderKey);
            return descending ? rows.OrderByDescending(Key, comparer) : rows.OrderBy(Key, comparer);
        }

        private T Copy(Dictionary<string, object> row)
        {
            return (T)ParseObject.FromRow(className, row, selectedKeys);
        }

        private static Task<TResult> Run<TResult>(Func<TResult> work)
        {
            lock (ParseServer.Gate)
            {
                try
                {
                    return Task.FromResult(work());
                }
                catch (Exception e)
                {
                    return Task.FromException<TResult>(e);
                }
            }
        }
    }
}
