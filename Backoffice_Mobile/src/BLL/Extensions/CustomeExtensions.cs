/*
 * Small extension helpers that share no state: concurrent dictionaries built from sequences, a
 * deep copy through a Json.NET round trip, a property's JSON name, and a MAC address joined with a
 * chosen separator.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Backoffice_Mobile.BLL.Extensions
{
    public static class CustomeExtensions
    {
        /// <summary>
        /// The ConcurrentDictionary constructor throws ArgumentException when two pairs share a
        /// key, so duplicates are not merged.
        /// </summary>
        public static ConcurrentDictionary<TKey, TValue> ToConcurrentDictionary<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source)
        {
            return new ConcurrentDictionary<TKey, TValue>(source);
        }

        public static ConcurrentDictionary<TKey, TValue> ToConcurrentDictionary<TKey, TValue>(
            this IEnumerable<TValue> source, Func<TValue, TKey> keySelector)
        {
            return new ConcurrentDictionary<TKey, TValue>(source.Select(v => new KeyValuePair<TKey, TValue>(keySelector(v), v)));
        }
        public static ObservableConcurrentDictionary<TKey, TValue> ToObservableConcurrentDictionary<TKey, TValue>(
            this IEnumerable<TValue> source, Func<TValue, TKey> keySelector)
        {
            return new ObservableConcurrentDictionary<TKey, TValue>(source.Select(v => new KeyValuePair<TKey, TValue>(keySelector(v), v)));
        }

        public static ConcurrentDictionary<TKey, TElement> ToConcurrentDictionary<TKey, TValue, TElement>
            (this IEnumerable<TValue> source, Func<TValue, TKey> keySelector, Func<TValue, TElement> elementSelector)
        {
            return new ConcurrentDictionary<TKey, TElement>(source.Select(v => new KeyValuePair<TKey, TElement>(keySelector(v), elementSelector(v))));
        }

        /// <summary>
        /// Only members that Json.NET serializes are copied, and the copy is built as the static
        /// type T, not as the source's runtime type.
        /// </summary>
        public static T Clone<T>(this T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        public static string GetJsonPropertyAttribute<T>(this T model, string propName)
        {
            // Looks the property up on the runtime type; a null model, an unknown name or a
            // property without JsonPropertyAttribute each end in NullReferenceException.
            return model.GetType().GetProperty(propName).GetCustomAttribute<JsonPropertyAttribute>().PropertyName;
        }

        /// <summary>
        /// Instance ToString() takes no arguments, so address.ToString(":") binds here; the bytes
        /// 0x00, 0x1A, 0x2B give "00:1A:2B".
        /// </summary>
        public static string ToString(this PhysicalAddress address, string separator)
        {
            try
            {
                return string.Join(separator, address.GetAddressBytes().Select(x => x.ToString("X2")));
            }
            catch (Exception)
            {
                // The fallback is the built-in form, uppercase hex with no separator.
                return address.ToString();
            }
        }
    }
}
