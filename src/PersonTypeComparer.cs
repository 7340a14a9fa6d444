/*
 * Compares PersonType keys by value and hashes them as their integer value.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonTypeComparer : IEqualityComparer<PersonType> {

	public bool Equals(PersonType x, PersonType y) {
		return x == y;
	}

	public int GetHashCode(PersonType obj) {
		return (int)obj;
	}

}
