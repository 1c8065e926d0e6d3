// Stand-in for SQLiteNetExtensions: relationship attributes and the *WithChildren operations over sqlite-net.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
        CascadeDelete = 4,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }

    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : RelationshipAttribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ManyToOneAttribute : RelationshipAttribute
    {
    }
}

namespace SQLiteNetExtensions.Extensions
{
    using SQLiteNetExtensions.Attributes;

    internal static class Relations
    {
        internal static PropertyInfo Key(Type type) =>
            type.GetProperties().First(p => p.GetCustomAttribute<PrimaryKeyAttribute>() != null);

        /// <summary>The one-to-many lists of a type, each with its child type and the child's key back to the parent.</summary>
        internal static IEnumerable<(PropertyInfo List, Type Child, PropertyInfo ForeignKey, CascadeOperation Cascade)> Children(Type type)
        {
            foreach (var p in type.GetProperties())
            {
                var rel = p.GetCustomAttribute<OneToManyAttribute>();
                if (rel == null)
                    continue;
                var child = p.PropertyType.GetGenericArguments()[0];
                var fk = child.GetProperties().FirstOrDefault(c => c.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == type)
                    ?? throw new InvalidOperationException(child.Name + " has no foreign key to " + type.Name);
                yield return (p, child, fk, rel.CascadeOperations);
            }
        }

        internal static IList Query(SQLiteConnection conn, Type child, PropertyInfo fk, object key)
        {
            var map = conn.GetMapping(child);
            var column = map.Columns.First(c => c.PropertyName == fk.Name).Name;
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(child));
            foreach (var row in conn.Query(map, $"select * from \"{map.TableName}\" where \"{column}\" = ?", key))
                list.Add(row);
            return list;
        }

        internal static void WriteChildren(SQLiteConnection conn, object obj, bool replace)
        {
            var key = Key(obj.GetType()).GetValue(obj);
            foreach (var rel in Children(obj.GetType()))
            {
                var list = rel.List.GetValue(obj) as IEnumerable;
                if (list == null)
                    continue;
                foreach (var child in list)
                {
                    rel.ForeignKey.SetValue(child, Convert.ChangeType(key, Nullable.GetUnderlyingType(rel.ForeignKey.PropertyType) ?? rel.ForeignKey.PropertyType));
                    if (replace)
                        conn.InsertOrReplace(child);
                    else if (Convert.ToInt64(Key(rel.Child).GetValue(child)) == 0)
                        conn.Insert(child);
                    else
                        conn.Update(child);
                }
            }
        }
    }

    public static class ReadOperations
    {
        /// <summary>
        /// The recursive argument is ignored and only one-to-many lists are filled; the real
        /// extension also fills many-to-one properties and, when recursive is set, goes on into the
        /// children's own relationships.
        /// </summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn, System.Linq.Expressions.Expression<Func<T, bool>> filter = null, bool recursive = false) where T : new()
        {
            var rows = filter == null ? conn.Table<T>().ToList() : conn.Table<T>().Where(filter).ToList();
            foreach (var row in rows)
            {
                var key = Relations.Key(typeof(T)).GetValue(row);
                foreach (var rel in Relations.Children(typeof(T)))
                    if (rel.Cascade.HasFlag(CascadeOperation.CascadeRead))
                        rel.List.SetValue(row, Relations.Query(conn, rel.Child, rel.ForeignKey, key));
            }
            return rows;
        }
    }

    public static class WriteOperations
    {
        /// <summary>
        /// The children of every one-to-many list are written whatever recursive and the cascade
        /// flags say; the real extension inserts them only when recursive is set on a relationship
        /// with CascadeInsert.
        /// </summary>
        public static void InsertWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            conn.Insert(element);
            Relations.WriteChildren(conn, element, false);
        }

        public static void UpdateWithChildren(this SQLiteConnection conn, object element)
        {
            conn.Update(element);
            Relations.WriteChildren(conn, element, false);
        }

        public static void InsertOrReplaceWithChildren(this SQLiteConnection conn, object element, bool recursive = false)
        {
            conn.InsertOrReplace(element);
            Relations.WriteChildren(conn, element, true);
        }

        /// <summary>
        /// Children are removed only one level deep; the real extension, with recursive set,
        /// follows CascadeDelete further down.
        /// </summary>
        public static void Delete(this SQLiteConnection conn, object element, bool recursive)
        {
            var key = Relations.Key(element.GetType()).GetValue(element);
            if (recursive)
                foreach (var rel in Relations.Children(element.GetType()))
                    if (rel.Cascade.HasFlag(CascadeOperation.CascadeDelete))
                        foreach (var child in Relations.Query(conn, rel.Child, rel.ForeignKey, key))
                            conn.Delete(child);
            conn.Delete(element);
        }
    }
}
