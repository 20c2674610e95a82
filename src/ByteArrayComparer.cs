internal sealed class ByteArrayComparer {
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

	public ByteArrayComparer() {
	}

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
}
