/*
 * Builds equality comparers from delegates or key selectors, and supplies null-tolerant equality
 * and hash-combining helpers. Every create overload ends in the private AnonymousEqualityComparer,
 * which stores an equality delegate and a hash delegate and serves both the generic and
 * non-generic comparer interfaces. The accumulating hash overloads share one seed and multiplier,
 * while the two- and three-item generic overloads use a separate product formula.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace EqualityEx
{
    /// <summary>
    /// For creating equality comparers.
    /// </summary>
    public static class EqualityUtils
    {
        #region create EqualityComparers

        /// <summary>
        /// Starting value of every accumulating hash, so an empty input returns this constant
        /// unchanged.
        /// </summary>
        private const int _hash_seed = Primes.P_68909;
        /// <summary>
        /// Each step multiplies the running hash by this before adding the next item hash, which
        /// makes the result depend on item order; overflow wraps in the default unchecked context.
        /// </summary>
        private const int _hash_multiplier = Primes.P_6451;

        public static IEqualityComparer<T> create<T>(Func<T, T, bool> equals, Func<T, int> get_hash_code)
        {
            return new AnonymousEqualityComparer<T>(equals, get_hash_code);
        }

        public static IEqualityComparer<T> create<T, TKey>(Func<T, TKey> key_selector)
        {
            return create(key_selector, EqualityComparer<TKey>.Default);
        }

        /// <summary>
        /// Two values are equal when their selected keys are equal under key_comparer, and both
        /// hash through the same key, so Equals and GetHashCode stay consistent; key_selector runs
        /// once per argument on every call.
        /// </summary>
        public static IEqualityComparer<T> create<T, TKey>(Func<T, TKey> key_selector, IEqualityComparer<TKey> key_comparer)
        {
            bool _equals(T x, T y) { return key_comparer.Equals(key_selector(x), key_selector(y)); }
            int _get_hash_code(T x) { return key_comparer.GetHashCode(key_selector(x)); }

            return create<T>(_equals, _get_hash_code);
        }

        /// <summary>
        /// Two empty nullables are equal, while an empty and a filled one are not; empty values
        /// hash to 0, and filled ones hash through the key's default comparer.
        /// </summary>
        public static IEqualityComparer<T?> create_nullable<T, TKey>(Func<T, TKey> key_selector) where T : struct
        {
            var eqc = EqualityComparer<TKey>.Default;

            bool _equals(T? x, T? y)
            {
                if (x.HasValue)
                {
                    return y.HasValue && eqc.Equals(key_selector(x.Value), key_selector(y.Value));
                }
                return !y.HasValue;
            }

            int _get_hash_code(T? x) { return x.HasValue ? eqc.GetHashCode(key_selector(x.Value)) : 0; }

            return create<T?>(_equals, _get_hash_code);
        }

        /// <summary>
        /// Uses the one-delegate comparer, so every value hashes to 0 and only the equality
        /// delegate tells values apart.
        /// </summary>
        public static IEqualityComparer<T?> create_nullable<T>(Func<T, T, bool> equals) where T : struct
        {
            bool _equals(T? x, T? y) { return x.HasValue ? y.HasValue && equals(x.Value, y.Value) : !y.HasValue; }

            return _create<T?>(_equals);
        }

        private static IEqualityComparer<T> _create<T>(Func<T, T, bool> equals)
        {
            return new AnonymousEqualityComparer<T>(equals);
        }

        #endregion

        /// <summary>
        /// Both null gives true and exactly one null gives false; otherwise the elements are
        /// compared pairwise in order with the default comparer of T.
        /// </summary>
        public static bool safe_sequence_equals<T>(IEnumerable<T> first, IEnumerable<T> second)
        {
            bool _sequence_equals(IEnumerable<T> a, IEnumerable<T> b) { return a.SequenceEqual(b); }

            return _null_check_equals(first, second, _sequence_equals);
        }

        /// <summary>
        /// Wraps the comparer's own Equals and GetHashCode in a comparer that also implements the
        /// non-generic interface.
        /// </summary>
        public static IEqualityComparer to_non_generic<T>(this IEqualityComparer<T> comparer)
        {
            return new AnonymousEqualityComparer<T>(comparer.Equals, comparer.GetHashCode);
        }

        public static bool nullable_equals<T>(T? a, T? b) where T : struct
        {
            if (!a.HasValue) { return !b.HasValue; }
            if (b.HasValue) { return a.Value.Equals(b.Value); }
            return false;
        }

        /// <summary>
        /// For non-nullable value types both null tests pass, so the result comes straight from
        /// a.Equals(b).
        /// </summary>
        public static bool null_check_equals<T>(T a, T b)
        {
            if (a != null)
            {
                return b != null && a.Equals(b);
            }

            return b == null;
        }

        public static bool _null_check_equals<T>(T x, T y, Func<T, T, bool> non_null_equals) where T : class
        {
            if (x != null)
            {
                return y != null && non_null_equals(x, y);
            }
            return y == null;
        }

        public static int safe_get_hash_code<T>(T obj) where T : class
        {
            return obj?.GetHashCode() ?? 0;
        }

        private static int _safe_get_hash_code<T>(T obj)
        {
            return obj?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Folds the three hashes in order from the shared seed, giving the same result as the
        /// params int[] overload called with the same three values.
        /// </summary>
        public static int aggregate_hash(int item1_hash, int item2_hash, int item3_hash)
        {
            int hash = _hash_seed;

            _accumulate_hash(ref hash, ref item1_hash);
            _accumulate_hash(ref hash, ref item2_hash);
            _accumulate_hash(ref hash, ref item3_hash);

            return hash;
        }

        /// <summary>
        /// Forwards the array as a sequence to the IEnumerable overload, so null items count as 0.
        /// </summary>
        public static int aggregate_hash(params object[] items)
        {
            return aggregate_hash(items.AsEnumerable());
        }

        public static int aggregate_hash<T>(params T[] items)
        {
            return aggregate_hash(items.AsEnumerable());
        }

        /// <summary>
        /// Multiplies one offset factor per item instead of accumulating, so swapping item1 and
        /// item2 gives the same hash, and the result differs from the accumulating overloads for
        /// the same items.
        /// </summary>
        public static int aggregate_hash<T1, T2>(T1 item1, T2 item2)
        {
            return (444531959 + _safe_get_hash_code(item1))
                    * (444531959 + _safe_get_hash_code(item2));
        }

        public static int aggregate_hash<T1, T2, T3>(T1 item1, T2 item2, T3 item3)
        {
            return (444531959 + _safe_get_hash_code(item1))
                    * (444531959 + _safe_get_hash_code(item2))
                    * (444531959 + _safe_get_hash_code(item3));
        }

        /// <summary>
        /// A null item contributes 0, and an empty sequence returns the seed.
        /// </summary>
        public static int aggregate_hash<T>(IEnumerable<T> items)
        {
            int hash = _hash_seed;

            foreach (T item in items)
            {
                hash = hash * _hash_multiplier + (item != null ? item.GetHashCode() : 0);
            }

            return hash;
        }

        /// <summary>
        /// For hash-accumulating item hashes.
        /// </summary>
        public static int aggregate_hash(params int[] item_hashes)
        {
            int hash = _hash_seed;

            foreach (var item_hash in item_hashes)
            {
                hash = hash * _hash_multiplier + item_hash;
            }

            return hash;
        }

        /// <summary>
        /// This is for 'phase shifting' a combined item hash, so that they won't inter-operate with other hash groupings.
        /// </summary>
        public static int phase_hash(int raw_item_hash, int phase_mult = 10, int mod = Primes.P_1087)
        {
            // The remainder keeps the sign of raw_item_hash, so with the defaults the result lies
            // between 9784 and 11956; for example, 2500 gives 2500 % 1087 = 326 plus 10870, which
            // is 11196, and -5 gives 10865.
            return raw_item_hash % mod + mod * phase_mult;
        }

        private static void _accumulate_hash(ref int aggregate_hash, ref int item_hash)
        {
            aggregate_hash = aggregate_hash * _hash_multiplier + item_hash;
        }

        private class AnonymousEqualityComparer<T> :
                IEqualityComparer<T>,
                IEqualityComparer
        {
            private readonly Func<T, T, bool> _equals;
            private readonly Func<T, int> _get_hash_code;

            /// <summary>
            /// Every value hashes to 0, which keeps Equals and GetHashCode consistent for any
            /// equality delegate.
            /// </summary>
            public AnonymousEqualityComparer(Func<T, T, bool> equals)
                    : this(equals, t => 0) { }

            public AnonymousEqualityComparer(Func<T, T, bool> equals, Func<T, int> get_hash_code)
            {
                _equals = equals;
                _get_hash_code = get_hash_code;
            }

            #region IEqualityComparer<T> Members

            public bool Equals(T x, T y)
            {
                return _equals(x, y);
            }

            public int GetHashCode(T obj)
            {
                return _get_hash_code(obj);
            }

            #endregion

            #region IEqualityComparer Members

            bool IEqualityComparer.Equals(object x, object y)
            {
                // Returns false when either argument is not a T, even when both are null, because
                // null never matches the type pattern.
                if (x is T a && y is T b) { return _equals(a, b); }
                return false;
            }

            int IEqualityComparer.GetHashCode(object obj)
            {
                // Objects that are not a T, including null, hash to 0.
                if (obj is T value) { return _get_hash_code(value); }
                return 0;
            }

            #endregion
        }
    }
}
