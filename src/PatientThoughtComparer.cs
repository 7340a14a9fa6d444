/*
 * Compares ThoughtType keys by value and hashes them as their integer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatientThoughtComparer : IEqualityComparer<ThoughtType> {

	public bool Equals(ThoughtType x, ThoughtType y) {
		return x == y;
	}

	public int GetHashCode(ThoughtType obj) {
		return (int)obj;
	}

}
