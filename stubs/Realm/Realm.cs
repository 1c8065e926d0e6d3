// Stand-in for the Realm .NET SDK (Realms): an in-memory object store keyed by each class's [PrimaryKey].
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Realms
{
    public class RealmObject
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    public class RealmConfiguration
    {
        public static RealmConfiguration DefaultConfiguration { get; } = new RealmConfiguration();
        public ulong SchemaVersion { get; set; }
        internal readonly Dictionary<Type, Dictionary<object, object>> Tables = new Dictionary<Type, Dictionary<object, object>>();
    }

    public class Transaction : IDisposable
    {
        private readonly Realm _realm;
        private Dictionary<Type, Dictionary<object, object>> _before;

        internal Transaction(Realm realm)
        {
            _realm = realm;
            _before = realm.Tables.ToDictionary(t => t.Key, t => new Dictionary<object, object>(t.Value));
        }

        public void Commit()
        {
            _before = null;
        }

        public void Rollback() => Dispose();

        /// <summary>Rolls the store back when the transaction was not committed.</summary>
        public void Dispose()
        {
            if (_before == null)
                return;
            _realm.Tables.Clear();
            foreach (var t in _before)
                _realm.Tables[t.Key] = t.Value;
            _before = null;
        }
    }

    public class Realm
    {
        private readonly RealmConfiguration _config;
        internal Dictionary<Type, Dictionary<object, object>> Tables => _config.Tables;

        private Realm(RealmConfiguration config)
        {
            _config = config;
        }

        public static Realm GetInstance(RealmConfiguration config = null) => new Realm(config ?? RealmConfiguration.DefaultConfiguration);

        public Transaction BeginWrite() => new Transaction(this);

        private Dictionary<object, object> Table(Type type)
        {
            if (!Tables.TryGetValue(type, out var table))
                Tables[type] = table = new Dictionary<object, object>();
            return table;
        }

        /// <summary>
        /// Realm throws when Add is called outside a write transaction and accepts types with no
        /// primary key; this stub writes at once and throws InvalidOperationException for a type
        /// with no [PrimaryKey] property.
        /// </summary>
        public T Add<T>(T obj, bool update = false) where T : RealmObject
        {
            var key = typeof(T).GetProperties().First(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null).GetValue(obj);
            var table = Table(typeof(T));
            if (!update && table.ContainsKey(key))
                throw new InvalidOperationException("An object with primary key " + key + " already exists.");
            table[key] = obj;
            return obj;
        }

        public void Add<T>(IEnumerable<T> objs, bool update = false) where T : RealmObject
        {
            foreach (var obj in objs)
                Add(obj, update);
        }

        public void RemoveAll<T>() where T : RealmObject => Table(typeof(T)).Clear();

        /// <summary>
        /// This returns a snapshot of the table, unlike Realm's live results, which reflect later
        /// writes.
        /// </summary>
        public IQueryable<T> All<T>() where T : RealmObject => Table(typeof(T)).Values.Cast<T>().ToList().AsQueryable();
    }
}
