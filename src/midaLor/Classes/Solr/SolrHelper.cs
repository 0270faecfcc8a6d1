using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using SolrNet;
using SolrNet.Attributes;

// The project's wrapper around SolrNet (gaps/missing.md §C7). It is in the global namespace so
// that its three kinds of callers all see it without a using: namespace midaLor (Global.asax.cs),
// midaLor.Classes.Solr (Saisam.cs) and the global-namespace SolrHelperUsage (Saisam.cs).
//
// A document type T is tied to a core URL by InitializeSolr<T>; its properties marked
// [SolrField("F")] or [SolrUniqueKey("F")] travel as the JSON fields "F" (null values are not sent).
public class SolrHelper
{
    static readonly object sync = new object();
    static readonly Dictionary<Type, SolrConnection> cores = new Dictionary<Type, SolrConnection>();
    static readonly Dictionary<Type, List<Mapped>> maps = new Dictionary<Type, List<Mapped>>();

    // Shared by every instance: Application_Start sets it on an instance it then drops, and the
    // index calls are static.
    static volatile bool commitExplicit = true;

    const int PageSize = 1000;

    public SolrHelper()
    {
    }

    /// <summary>
    /// true (the default): every add/delete asks the server to commit (update?commit=true).
    /// false: nothing is committed here; the server's own (auto)commit decides when changes show.
    /// </summary>
    public bool CommitExplict
    {
        get { return commitExplicit; }
        set { commitExplicit = value; }
    }

    /// <summary>Ties documents of type T to the Solr core at url (e.g. http://host/solr/news).
    /// Called again, the new URL replaces the old one.</summary>
    public static void InitializeSolr<T>(T doc, string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            throw new ArgumentException("SolrHelper.InitializeSolr<" + typeof(T).Name + ">: empty core URL", "url");
        var conn = new SolrConnection(url);
        lock (sync)
        {
            cores[typeof(T)] = conn;
            if (doc != null && doc.GetType() != typeof(T))
                cores[doc.GetType()] = conn;
        }
    }

    /// <summary>Adds the documents; a document whose unique key is already indexed is replaced.
    /// A null or empty list sends nothing.</summary>
    public static void SolrBulkInsert<T>(List<T> list)
    {
        if (list == null || list.Count == 0)
            return;
        SolrConnection conn = CoreOf(typeof(T), null);
        var docs = new JArray();
        foreach (T item in list)
            if (item != null)
                docs.Add(ToDocument(item));
        conn.Add(docs, commitExplicit);
    }

    /// <summary>Deletes the documents matching query (Solr syntax, e.g. "DOCNO:42"). With an empty
    /// query, deletes doc by its unique key. The core is T's, or doc's own type's when T
    /// (e.g. object) was not initialised.</summary>
    public static void SolrDelete<T>(T doc, string query)
    {
        object boxed = doc;
        SolrConnection conn = CoreOf(typeof(T), boxed == null ? null : boxed.GetType());
        if (string.IsNullOrWhiteSpace(query))
        {
            if (boxed == null)
                throw new ArgumentException("SolrHelper.SolrDelete: neither a query nor a document");
            query = UniqueKeyQuery(boxed);
        }
        conn.DeleteByQuery(query, commitExplicit);
    }

    /// <summary>Adds to list (a new list when null) every document of T's core matching all the
    /// queries (AND); no queries selects every document. Returns the list.</summary>
    public static List<T> SolrSelect<T>(List<T> list, List<ISolrQuery> queries)
    {
        if (list == null)
            list = new List<T>();
        SolrConnection conn = CoreOf(typeof(T), null);
        string q = new SolrMultipleCriteriaQuery(queries ?? new List<ISolrQuery>(), "AND").Render();
        foreach (JObject d in conn.SelectAll(q, PageSize))
            list.Add((T)FromDocument(d, typeof(T)));
        return list;
    }

    // ---- core look-up ----

    static SolrConnection CoreOf(Type t, Type runtimeType)
    {
        lock (sync)
        {
            SolrConnection conn;
            if (cores.TryGetValue(t, out conn))
                return conn;
            if (runtimeType != null && cores.TryGetValue(runtimeType, out conn))
                return conn;
        }
        throw new InvalidOperationException("SolrHelper: no Solr core for " + (runtimeType ?? t).FullName
            + "; call SolrHelper.InitializeSolr first");
    }

    // ---- mapping ----

    class Mapped
    {
        public string Field;
        public bool IsKey;
        public PropertyInfo Property;
    }

    static List<Mapped> MapOf(Type t)
    {
        lock (sync)
        {
            List<Mapped> map;
            if (maps.TryGetValue(t, out map))
                return map;
            map = new List<Mapped>();
            foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.GetIndexParameters().Length > 0)
                    continue;
                var key = (SolrUniqueKeyAttribute)Attribute.GetCustomAttribute(p, typeof(SolrUniqueKeyAttribute));
                var field = (SolrFieldAttribute)Attribute.GetCustomAttribute(p, typeof(SolrFieldAttribute));
                if (key != null)
                    map.Add(new Mapped { Field = key.FieldName ?? p.Name, IsKey = true, Property = p });
                else if (field != null)
                    map.Add(new Mapped { Field = field.FieldName ?? p.Name, Property = p });
            }
            maps[t] = map;
            return map;
        }
    }

    static JObject ToDocument(object item)
    {
        var doc = new JObject();
        foreach (Mapped m in MapOf(item.GetType()))
        {
            if (!m.Property.CanRead)
                continue;
            JToken v = ToToken(m.Property.GetValue(item, null));
            if (v != null)
                doc[m.Field] = v;
        }
        return doc;
    }

    static JToken ToToken(object value)
    {
        if (value == null)
            return null;
        if (value is DateTime)
            return new JValue(FormatDate((DateTime)value));
        if (value is DateTimeOffset)
            return new JValue(FormatDate(((DateTimeOffset)value).UtcDateTime));
        if (value is string)
            return new JValue((string)value);
        if (value is IEnumerable)
        {
            var arr = new JArray();
            foreach (object o in (IEnumerable)value)
            {
                JToken t = ToToken(o);
                if (t != null)
                    arr.Add(t);
            }
            return arr;
        }
        if (value is Enum)
            return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
        return JToken.FromObject(value);
    }

    // Solr's date form: UTC, ISO 8601, with Z. A DateTime of unspecified kind is taken as UTC.
    static string FormatDate(DateTime d)
    {
        if (d.Kind == DateTimeKind.Local)
            d = d.ToUniversalTime();
        return d.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
    }

    static string UniqueKeyQuery(object doc)
    {
        foreach (Mapped m in MapOf(doc.GetType()))
        {
            if (!m.IsKey || !m.Property.CanRead)
                continue;
            object v = m.Property.GetValue(doc, null);
            if (v != null && Convert.ToString(v, CultureInfo.InvariantCulture) != "")
                return new SolrQueryByField(m.Field, Convert.ToString(v, CultureInfo.InvariantCulture)) { Quoted = true }.Render();
        }
        throw new ArgumentException("SolrHelper.SolrDelete: no query and no unique key value on " + doc.GetType().FullName);
    }

    static object FromDocument(JObject doc, Type t)
    {
        object item = Activator.CreateInstance(t);
        foreach (Mapped m in MapOf(t))
        {
            JToken v;
            if (!m.Property.CanWrite || !doc.TryGetValue(m.Field, out v) || v == null || v.Type == JTokenType.Null)
                continue;
            m.Property.SetValue(item, FromToken(v, m.Property.PropertyType), null);
        }
        return item;
    }

    static object FromToken(JToken v, Type type)
    {
        Type inner = Nullable.GetUnderlyingType(type);
        if (inner != null)
            return FromToken(v, inner);

        if (type == typeof(Array) || type == typeof(object[]))
            return (v is JArray ? ((JArray)v).Select(x => Scalar(x)) : new[] { Scalar(v) }).ToArray();
        if (type.IsArray)
        {
            Type et = type.GetElementType();
            IEnumerable<JToken> items = v is JArray ? (IEnumerable<JToken>)v : new[] { v };
            List<object> values = items.Select(x => FromToken(x, et)).ToList();
            Array arr = Array.CreateInstance(et, values.Count);
            for (int i = 0; i < values.Count; i++)
                arr.SetValue(values[i], i);
            return arr;
        }
        // A multi-valued field read into a single-valued property: its first value.
        if (v is JArray)
        {
            var a = (JArray)v;
            if (type == typeof(string))
                return string.Join(" ", a.Select(x => Convert.ToString(Scalar(x), CultureInfo.InvariantCulture)));
            return a.Count == 0 ? (type.IsValueType ? Activator.CreateInstance(type) : null) : FromToken(a[0], type);
        }
        if (type == typeof(object))
            return Scalar(v);
        if (type == typeof(string))
            return Convert.ToString(Scalar(v), CultureInfo.InvariantCulture);
        if (type == typeof(DateTime))
        {
            string s = Convert.ToString(Scalar(v), CultureInfo.InvariantCulture);
            return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }
        if (type == typeof(bool))
        {
            object s = Scalar(v);
            if (s is bool) return s;
            string str = Convert.ToString(s, CultureInfo.InvariantCulture);
            return str == "1" || string.Equals(str, "true", StringComparison.OrdinalIgnoreCase);
        }
        if (type.IsEnum)
            return Enum.ToObject(type, Convert.ToInt64(Scalar(v), CultureInfo.InvariantCulture));
        return Convert.ChangeType(Scalar(v), type, CultureInfo.InvariantCulture);
    }

    static object Scalar(JToken v)
    {
        var jv = v as JValue;
        return jv != null ? jv.Value : v.ToString(Newtonsoft.Json.Formatting.None);
    }
}
