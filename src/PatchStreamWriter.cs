/*
 * Serializes patch records into the output stream given to the constructor. Each segment method
 * writes a one-byte tag and the length as an 8-byte little-endian long. It then copies that many
 * bytes from a given offset in a source stream in small chunks, and afterwards puts the source
 * back at its earlier position. Reference methods write a tag followed by the reference's Index
 * and Size. Block methods put a flag byte, an id and a length-prefixed byte array between start
 * and end markers. No method reorders or buffers records, so they appear in the output in the
 * order the caller invokes them.
 */
using System;
using System.IO;

internal sealed partial class PatchStreamWriter : PatchWriterBase {
	/// <summary>
	/// Wraps the constructor's output stream; every method appends to it through this one writer.
	/// </summary>
	private readonly BinaryWriter writer;

	public PatchStreamWriter(Stream output) {
		writer = new BinaryWriter(output);
	}

	/// <summary>
	/// Record layout: tag byte 254, the 8-byte length, then the copied source bytes.
	/// </summary>
	public void WriteSegmentFE(Stream source, long offset, long length) {
		writer.Write((byte)254);
		writer.Write(length);
		// Saved so the finally block returns the source to the caller's position even if Seek or
		// Read throws.
		long resume = source.Position;
		try {
			// This offset counts from the start of the stream, not from the source's current
			// position.
			source.Seek(offset, SeekOrigin.Begin);
			// The buffer holds at most 116 bytes, and shorter segments get a buffer of exactly
			// their length, e.g. length 40 gives a 40-byte buffer.
			byte[] buffer = new byte[Math.Min((int)length, 116)];
			long copied = 0L;
			int read;
			// Each read asks only for what remains. With length 300 and a 116-byte buffer the
			// requests are 116, 116, 68, then 0, and the zero-byte request returns 0 and ends the
			// loop.
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	/// <summary>
	/// Same layout and copy loop as WriteSegmentFE, but with tag 88 and chunks of at most 113
	/// bytes.
	/// </summary>
	public void WriteSegment58(Stream source, long offset, long length) {
		writer.Write((byte)88);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[Math.Min((int)length, 113)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	public void ReservedStep1() {
	}

	public void WriteSegmentC5(Stream source, long offset, long length) {
		writer.Write((byte)197);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[Math.Min((int)length, 5)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	/// <summary>
	/// Tag 180, then Index and Size as BinaryWriter encodes their types.
	/// </summary>
	public void WriteReferenceB4(PatchReference reference) {
		writer.Write((byte)180);
		writer.Write(reference.Index);
		writer.Write(reference.Size);
	}

	public void WriteReference5A(PatchReference reference) {
		writer.Write((byte)90);
		writer.Write(reference.Index);
		writer.Write(reference.Size);
	}

	public void WriteSegmentB2(Stream source, long offset, long length) {
		writer.Write((byte)178);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[Math.Min((int)length, 99)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	/// <summary>
	/// Frame is the start marker, flag byte 0, block id, data length, data bytes and end marker, so
	/// the data's extent is stated before the data itself.
	/// </summary>
	public void WriteBlockA(PatchBlock block, byte[] data) {
		writer.Write(PatchMarkers.BlockStart);
		writer.Write((byte)0);
		writer.Write(block.Id);
		writer.Write(data.Length);
		writer.Write(data);
		writer.Write(PatchMarkers.BlockEnd);
	}

	public void WriteReference39(PatchReference reference) {
		writer.Write((byte)57);
		writer.Write(reference.Index);
		writer.Write(reference.Size);
	}

	/// <summary>
	/// Differs from WriteBlockA only in its flag byte, 1 instead of 0.
	/// </summary>
	public void WriteBlockFlagged(PatchBlock block, byte[] data) {
		writer.Write(PatchMarkers.BlockStart);
		writer.Write((byte)1);
		writer.Write(block.Id);
		writer.Write(data.Length);
		writer.Write(data);
		writer.Write(PatchMarkers.BlockEnd);
	}

	public void ReservedStep2() {
	}

	public void WriteSegmentD7(Stream source, long offset, long length) {
		writer.Write((byte)215);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[Math.Min((int)length, 35)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	public void WriteSegmentDF(Stream source, long offset, long length) {
		writer.Write((byte)223);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			// With a cap of 2 bytes, a 5-byte segment is copied as reads of 2, 2 and 1.
			byte[] buffer = new byte[Math.Min((int)length, 2)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	/// <summary>
	/// Produces exactly the same bytes as WriteBlockA for the same block and data.
	/// </summary>
	public void WriteBlockB(PatchBlock block, byte[] data) {
		writer.Write(PatchMarkers.BlockStart);
		writer.Write((byte)0);
		writer.Write(block.Id);
		writer.Write(data.Length);
		writer.Write(data);
		writer.Write(PatchMarkers.BlockEnd);
	}

	public void WriteSegment51(Stream source, long offset, long length) {
		writer.Write((byte)81);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			// Chunks here are at most 171 bytes, so a 400-byte segment takes reads of 171, 171 and
			// 58.
			byte[] buffer = new byte[Math.Min((int)length, 171)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	public void ReservedStep3() {
	}

	public void ReservedStep4() {
	}

	public void WriteSegment4E(Stream source, long offset, long length) {
		writer.Write((byte)78);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			byte[] buffer = new byte[Math.Min((int)length, 40)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	public void WriteSegment4A(Stream source, long offset, long length) {
		writer.Write((byte)74);
		writer.Write(length);
		long resume = source.Position;
		try {
			source.Seek(offset, SeekOrigin.Begin);
			// The largest chunk cap among these methods is 185 bytes, and a segment of up to 185
			// bytes is copied in a single read when the source returns it all at once.
			byte[] buffer = new byte[Math.Min((int)length, 185)];
			long copied = 0L;
			int read;
			while((read = source.Read(buffer, 0, (int)Math.Min(length - copied, (long)buffer.Length))) > 0) {
				copied += read;
				writer.Write(buffer, 0, read);
			}
		} finally {
			source.Seek(resume, SeekOrigin.Begin);
		}
	}

	public void ReservedStep5() {
	}
}
