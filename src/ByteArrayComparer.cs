/// <summary>
/// Compares two byte arrays through static predicates that each check the lengths first and then
/// walk both arrays forward in one loop. Some loops start at index 0 and others at index 1, so the
/// second kind never looks at the first byte. Each predicate fixes its own result for a length
/// mismatch, a differing byte and a full match. The methods from MatchBytes to the end of the class
/// forward straight to AreEqual. Neither argument may be null, since Length is read on both before
/// any comparison, and the class keeps no state, so calls need no order.
/// </summary>
internal sealed class ByteArrayComparer {
	/// <summary>
	/// Returns true only when the lengths differ; with equal lengths both the early exit and the
	/// end of the loop return false, so contents never change the result. [1,2] against [1,2,3]
	/// gives true, [1,2] against [9,9] gives false.
	/// </summary>
	public static bool LengthsDiffer(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return true;
		}
		for (int index = 0; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// True only for equal lengths with a difference at index 1 or later: [5,2] against [7,2] gives
	/// false, [5,2] against [5,3] gives true, and arrays of length 0 or 1 always give false.
	/// </summary>
	public static bool SecondByteDiffers(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Full equality: two empty arrays give true because the loop body never runs, and the loop
	/// stops at the first differing byte, so time grows with the position of that byte.
	/// </summary>
	public static bool AreEqual(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 0; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same loop and results as EqualIgnoringFirstByte.
	/// </summary>
	public static bool SecondByteMatches(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Inverse of AreEqual only for equal lengths; a length mismatch also gives false, so [1]
	/// against [1,2] does not count as differing.
	/// </summary>
	public static bool DifferAtSameLength(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 0; index < length; index++) {
			if (first[index] != second[index]) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Has nothing to set up, since every other member is static.
	/// </summary>
	public ByteArrayComparer() {
	}

	/// <summary>
	/// Equality that skips index 0: [9,4,4] against [0,4,4] gives true, as does any pair of equal
	/// length 0 or 1.
	/// </summary>
	public static bool EqualIgnoringFirstByte(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	public static bool SecondByteEquals(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Like LengthsDiffer, true only on a length mismatch, because the loop from index 1 can only
	/// return false.
	/// </summary>
	public static bool LengthMismatch(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return true;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return false;
	}

	public static bool TailEquals(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Same checks and results as AreEqual, written out in full rather than forwarded.
	/// </summary>
	public static bool BytesEqual(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 0; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	public static bool SequenceEquals(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return false;
		}
		for (int index = 0; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// True on a length mismatch or when every byte from index 1 matches: [0,5] against [9,5] gives
	/// true, [0,5] against [0,6] gives false.
	/// </summary>
	public static bool SecondByteMatchesOrLengthDiffers(byte[] first, byte[] second) {
		int length = first.Length;
		if (length != second.Length) {
			return true;
		}
		for (int index = 1; index < length; index++) {
			if (first[index] != second[index]) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns true only for equal lengths with equal bytes at every index, as every forwarding
	/// method below does.
	/// </summary>
	public static bool MatchBytes(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool VerifySignature(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool Matches(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool SequenceMatches(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool SameAs(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool IsMatch(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool CheckSignature(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool AreBytesEqual(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool WWVWWWWWVVVVWWVVWWWVWWWVVVWVWVWVWWWWVWWWWVWWVVV(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool WWVWWWVVVWVVWWWWWWVWWVVWVWVWVVWWVVWWWWWVVVVWWVV(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool WVWWWVWVWVVVVVWWVVWVWWVVWWVWWVVWVWVWWWVVWWWVWVW(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool VVVWWVWWWWWWVVVVVVVWWVWWWVVVVWVWWWWWWWVWVWWVVWW(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool VerifyBytes(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool MagicMatches(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool MagicEquals(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool HaveSameBytes(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool FooterMatches(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool FooterEquals(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool EqualBytes(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool ContentEquals(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool CompareKey(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool CompareHeader(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool CompareHashes(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool CompareBytesArray(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}

	public static bool Compare(byte[] first, byte[] second) {
		return AreEqual(first, second);
	}
}
