/*
 * Unit tests for EqualityUtils: comparers built from delegates or key selectors, nullable and
 * non-generic adapters, null-safe equality helpers, and the aggregate and phase hashes. Most tests
 * check through HashSet, Hashtable or LINQ Distinct, so Equals and GetHashCode must agree for them
 * to pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace EqualityEx.Tests
{
    public class EqualityUtilsTests
    {
        #region create EqualityComparers

        [Fact]
        public void create_from_delegates_drives_a_hash_set()
        {
            // The hash upper-cases first, so strings the equality delegate treats as equal share a
            // bucket and "Apple" and "APPLE" collapse into one entry.
            var comparer = EqualityUtils.create<string>(
                    (x, y) => string.Equals(x, y, StringComparison.OrdinalIgnoreCase),
                    x => x.ToUpperInvariant().GetHashCode());
            var set = new HashSet<string>(comparer) { "Apple", "APPLE", "pear" };

            Assert.Equal(2, set.Count);
            Assert.Contains("apple", set);
        }

        [Fact]
        public void create_by_key_uses_the_default_or_the_given_key_comparer()
        {
            var by_length = EqualityUtils.create<string, int>(s => s.Length);
            var by_name = EqualityUtils.create<(string name, int id), string>(p => p.name, StringComparer.OrdinalIgnoreCase);

            // Distinct keeps the first item per length: "a" and "b" share length 1, "bb" and "cc"
            // share 2, giving "a" and "bb".
            Assert.Equal(new[] { "a", "bb" }, new[] { "a", "b", "bb", "cc" }.Distinct(by_length));
            // The key comparer applies to the extracted names, so ids are ignored and case
            // differences still match.
            Assert.True(by_name.Equals(("Ann", 1), ("ANN", 2)));
            Assert.Equal(by_name.GetHashCode(("Ann", 1)), by_name.GetHashCode(("ANN", 2)));
            Assert.False(by_name.Equals(("Ann", 1), ("Bob", 1)));
        }

        [Fact]
        public void create_nullable_compares_by_key_or_equals_with_null_equal_only_to_null()
        {
            var by_key = EqualityUtils.create_nullable<int, int>(x => x % 10);
            var by_equals = EqualityUtils.create_nullable<int>((a, b) => a % 10 == b % 10);

            // Keys are x % 10: 11 and 21 repeat the key of 1, and the second null repeats the
            // first, so 1, null, 2 remain in first-seen order.
            Assert.Equal(new int?[] { 1, null, 2 }, new int?[] { 1, 11, null, 2, null, 21 }.Distinct(by_key));
            Assert.Equal(new int?[] { 1, null }, new int?[] { 1, 11, null, 21 }.Distinct(by_equals));
            Assert.True(by_equals.Equals(1, 11));
            Assert.False(by_equals.Equals(1, 12));
            // Null against a value is false either way round; the delegate takes plain ints, so
            // nulls are settled before it runs.
            Assert.False(by_equals.Equals(1, null));
            Assert.False(by_key.Equals(null, 1));
            Assert.True(by_equals.Equals(null, null));
        }

        [Fact]
        public void to_non_generic_serves_a_hashtable_and_rejects_other_types()
        {
            var comparer = EqualityUtils.to_non_generic<string>(StringComparer.OrdinalIgnoreCase);
            var table = new Hashtable(comparer) { { "Key", 1 } };

            Assert.Equal(1, table["KEY"]);
            // A non-string argument compares unequal and hashes to 0.
            Assert.False(comparer.Equals("1", 1));
            Assert.Equal(0, comparer.GetHashCode(1));
        }

        #endregion

        #region null-safe equality and hashing

        [Fact]
        public void null_safe_equality_gives_null_equal_only_to_null()
        {
            Assert.True(EqualityUtils.null_check_equals<string>(null, null));
            Assert.False(EqualityUtils.null_check_equals("a", null));
            Assert.False(EqualityUtils.null_check_equals(null, "a"));
            // A separately built string checks value equality, not reference identity.
            Assert.True(EqualityUtils.null_check_equals("a", new string('a', 1)));

            Func<string, string, bool> same_length = (x, y) => x.Length == y.Length;
            // same_length would throw on null, so these null results show nulls are handled before
            // the delegate is called.
            Assert.True(EqualityUtils._null_check_equals("ab", "cd", same_length));
            Assert.False(EqualityUtils._null_check_equals(null, "cd", same_length));
            Assert.True(EqualityUtils._null_check_equals(null, null, same_length));

            Assert.True(EqualityUtils.nullable_equals<int>(null, null));
            Assert.False(EqualityUtils.nullable_equals<int>(1, null));
            Assert.False(EqualityUtils.nullable_equals<int>(null, 1));
            Assert.True(EqualityUtils.nullable_equals<int>(1, 1));

            Assert.True(EqualityUtils.safe_sequence_equals(new[] { 1, 2 }, new List<int> { 1, 2 }));
            Assert.False(EqualityUtils.safe_sequence_equals(new[] { 1, 2 }, new[] { 2, 1 }));
            Assert.False(EqualityUtils.safe_sequence_equals(new[] { 1 }, null));
            Assert.True(EqualityUtils.safe_sequence_equals<int>(null, null));
        }

        [Fact]
        public void safe_get_hash_code_gives_zero_for_null()
        {
            Assert.Equal(0, EqualityUtils.safe_get_hash_code<string>(null));
            Assert.Equal("abc".GetHashCode(), EqualityUtils.safe_get_hash_code("abc"));
        }

        [Fact]
        public void aggregate_hash_forms_agree_and_follow_the_formula()
        {
            // The fold starts at P_68909, then for each element multiplies by P_6451 and adds its
            // hash; unchecked lets the products wrap. An empty input returns the start value.
            int expected = unchecked(((Primes.P_68909 * Primes.P_6451 + 1) * Primes.P_6451 + 2) * Primes.P_6451 + 3);

            Assert.Equal(expected, EqualityUtils.aggregate_hash(1, 2, 3));
            Assert.Equal(expected, EqualityUtils.aggregate_hash(new[] { 1, 2, 3 }));
            Assert.Equal(expected, EqualityUtils.aggregate_hash(new object[] { 1, 2, 3 }));
            Assert.Equal(expected, EqualityUtils.aggregate_hash(new List<int> { 1, 2, 3 }.AsEnumerable()));
            Assert.NotEqual(expected, EqualityUtils.aggregate_hash(3, 2, 1));
            Assert.Equal(Primes.P_68909, EqualityUtils.aggregate_hash(new int[0]));
        }

        [Fact]
        public void aggregate_hash_generic_forms_take_nulls()
        {
            // Generic overloads accept null in any position; each pair moves the null.
            Assert.Equal(
                    EqualityUtils.aggregate_hash<string, int>(null, 0),
                    EqualityUtils.aggregate_hash<int, string>(0, null));
            Assert.Equal(
                    EqualityUtils.aggregate_hash<string, string, int>("a", null, 2),
                    EqualityUtils.aggregate_hash<string, int, string>("a", 2, null));
        }

        [Fact]
        public void phase_hash_shifts_by_the_phase()
        {
            Assert.Equal(5 + Primes.P_1087 * 10, EqualityUtils.phase_hash(5));
            // Expected form is value % divisor + divisor * phase: 1090 % 7 is 5, plus 7 * 2 gives
            // 19.
            Assert.Equal(1090 % 7 + 7 * 2, EqualityUtils.phase_hash(1090, 2, 7));
        }

        #endregion
    }
}
