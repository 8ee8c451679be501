// Part of the simulated storage controller (stand-in for the device): the plumbing that answers
// "get-iter" calls (query by example, pages with a tag) and copies records so that a caller never holds
// the controller's own state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GaldaLor.Ontapi;

namespace Stubs.Simulator
{
    internal static class SimReflect
    {
        /// <summary>Page size when a call names none.</summary>
        public const int DefaultMaxRecords = 20;

        /// <summary>The T of NaApi&lt;T&gt; that a request answers with.</summary>
        public static Type ResultType(object request)
        {
            for (var t = request.GetType(); t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(NaApi<>))
                {
                    return t.GetGenericArguments()[0];
                }
            }
            throw new ArgumentException("Not a request: " + request.GetType().Name);
        }

        public static object Get(object target, string property)
        {
            var p = target == null ? null : target.GetType().GetProperty(property);
            return p == null ? null : p.GetValue(target, null);
        }

        public static void Set(object target, string property, object value)
        {
            var p = target.GetType().GetProperty(property);
            if (p == null || !p.CanWrite)
            {
                return;
            }
            var type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
            if (value != null && !type.IsInstanceOfType(value))
            {
                value = Convert.ChangeType(value, type);
            }
            p.SetValue(target, value, null);
        }

        /// <summary>A new T (of any record type) with the same-named properties of the source.</summary>
        public static object Map(object source, Type type)
        {
            var target = Activator.CreateInstance(type);
            foreach (var p in source.GetType().GetProperties())
            {
                Set(target, p.Name, p.GetValue(source, null));
            }
            return target;
        }

        /// <summary>Deep copy of a record (records, arrays of records, plain values).</summary>
        public static object Clone(object value)
        {
            if (value == null || !(value is NaSerializable || value is Array))
            {
                return value;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Clone(array.GetValue(i)), i);
                }
                return copy;
            }
            var clone = Activator.CreateInstance(value.GetType());
            foreach (var p in value.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                p.SetValue(clone, Clone(p.GetValue(value, null)), null);
            }
            return clone;
        }

        public static T Clone<T>(T value)
        {
            return (T)Clone((object)value);
        }

        /// <summary>Query by example: every value the query sets must equal the record's.</summary>
        public static bool Matches(object record, object query)
        {
            if (query == null)
            {
                return true;
            }
            if (record == null)
            {
                return false;
            }
            foreach (var p in query.GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0))
            {
                var wanted = p.GetValue(query, null);
                if (wanted == null || wanted is Array)
                {
                    continue;
                }
                var rp = record.GetType().GetProperty(p.Name);
                var actual = rp == null ? null : rp.GetValue(record, null);
                if (wanted is NaSerializable)
                {
                    if (!Matches(actual, wanted))
                    {
                        return false;
                    }
                }
                else if (!wanted.Equals(actual))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Answers a get-iter call from all records: filters by the request's Query, starts after its
        /// Tag, returns at most MaxRecords, and sets NextTag when more remain.
        /// </summary>
        public static object AnswerIter(object request, IEnumerable records)
        {
            var resultType = ResultType(request);
            var itemType = resultType.GetProperty("AttributesList").PropertyType.GetElementType();
            var query = Get(request, "Query") as Array;
            var matched = records.Cast<object>()
                .Where(r => query == null || query.Length == 0 || query.Cast<object>().Any(q => Matches(r, q)))
                .ToList();
            int start = 0;
            var tag = Get(request, "Tag") as string;
            if (!string.IsNullOrEmpty(tag))
            {
                start = int.Parse(tag);
            }
            var max = Convert.ToInt64(Get(request, "MaxRecords") ?? DefaultMaxRecords);
            var page = matched.Skip(start).Take((int)Math.Min(max, int.MaxValue)).ToList();
            var list = Array.CreateInstance(itemType, page.Count);
            for (int i = 0; i < page.Count; i++)
            {
                var item = itemType.IsInstanceOfType(page[i]) ? Clone(page[i]) : Map(page[i], itemType);
                list.SetValue(item, i);
            }
            var result = Activator.CreateInstance(resultType);
            Set(result, "AttributesList", list);
            Set(result, "NumRecords", (long)page.Count);
            Set(result, "NextTag", start + page.Count < matched.Count ? (start + page.Count).ToString() : null);
            return result;
        }
    }
}
