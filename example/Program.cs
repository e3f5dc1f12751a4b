/*
 * Prints the command-line words with case-insensitive duplicates removed, keeping each first
 * spelling, then an aggregate hash of their lengths.
 */
using System;
using System.Linq;
using EqualityEx;

var ignore_case = EqualityUtils.create<string, string>(word => word.ToLowerInvariant());
var distinct_words = args.Distinct(ignore_case).ToArray();

Console.WriteLine($"distinct words: {string.Join(" ", distinct_words)}");
Console.WriteLine($"aggregate hash of their lengths: {EqualityUtils.aggregate_hash(distinct_words.Select(word => word.Length))}");
