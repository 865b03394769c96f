/*
 * Extension helpers: char membership and count tests, linear array lookups that return -1 when the
 * value is absent, and a lazily evaluated random shuffle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal static class Ext {
	public static bool IsEmpty(this string source) {
		return source.Equals(string.Empty);
	}

	// Single
	public static bool In(this char needle, string haystack) {
		foreach (char c in haystack) {
			if (needle.Equals(c))
				return true;
		}
		return false;
	}

	public static int NumberIn(this char needle, string haystack) {
		int n = 0;
		foreach (char c in haystack) {
			if (needle.Equals(c))
				n++;
		}
		return n;
	}


	// List
	public static int Index(this int[] source, int val) {
		for (int i = 0; i < source.Length; i++) {
			if (source[i] == val)
				return i;
		}
		return -1;
	}

	public static int Index(this string[] source, string val) {
		for (int i = 0; i < source.Length; i++) {
			if (source[i].Equals(val))
				return i;
		}
		return -1;
	}

	public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source) {
		return ShuffleIterator(source);
	}

	/// <summary>
	/// Lazy Fisher-Yates. Each step yields a random pick from the not-yet-yielded tail i..Count-1
	/// (Unity's int Random.Range excludes its max). It then moves buffer[i] into the vacated slot
	/// so no item is lost.
	/// </summary>
	private static IEnumerable<T> ShuffleIterator<T>(this IEnumerable<T> source) {
		var buffer = new List<T>(source);
		for (int i = 0; i < buffer.Count; i++) {
			int j = Random.Range(i, buffer.Count);
			yield return buffer[j];

			buffer[j] = buffer[i];
		}
	}
}
