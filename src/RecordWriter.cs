internal sealed partial class RecordWriter : RecordWriterBase {
    /// <summary>
    /// Writes a one-byte tag, then the segment length, then copies exactly that many bytes of the
    /// source, starting at the given offset, into the output. The source's position is put back
    /// afterwards, so callers can keep reading from where they were.
    /// </summary>
    public void WriteRawSegment(System.IO.Stream source, long offset, long length) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)147);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(length);
        // The position is saved before seeking so that the finally block can restore it even if a
        // seek, read or write throws.
        long position = source.Position;
        try {
            source.Seek(offset, System.IO.SeekOrigin.Begin);
            // The buffer holds at most 37 bytes but shrinks to the length when the segment is
            // shorter. For length 5 the buffer is 5 bytes; for length 0 it is empty.
            byte[] buffer = new byte[System.Math.Min((int)length, 37)];
            int read;
            long total = 0L;
            // Each read asks only for what is still owed, so no bytes past the segment are copied.
            // For length 100 the reads are 37, 37 and 26; the next request is for 0 bytes, which
            // returns 0 and ends the loop.
            while ((read = source.Read(buffer, 0, (int)System.Math.Min(length - total, (long)buffer.Length))) > 0) {
                total += read;
                // Only the count actually read is written, because a stream may return fewer bytes
                // than requested.
                VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(buffer, 0, read);
            }
        } finally {
            // This runs on success and on failure, so the source is never left at the segment's
            // offset.
            source.Seek(position, System.IO.SeekOrigin.Begin);
        }
    }
    /// <summary>
    /// The record layout is: start marker, a flag byte of 0, the record id, the data length, the
    /// data bytes, then the end marker. The length comes before the bytes, so a reader knows how
    /// many bytes to take before the end marker.
    /// </summary>
    public void WriteRecord(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)0);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        // A null data array throws at data.Length above, before any payload is written. By then
        // the marker, flag and id have already been written.
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    /// <summary>
    /// BeginSection and EndSection write nothing and change no state, so calls to them leave the
    /// output unchanged.
    /// </summary>
    public void BeginSection() {
    }
    public void EndSection() {
    }
    /// <summary>
    /// A field is written as a one-byte tag followed by its key and then its value. The field
    /// methods differ only in the tag byte.
    /// </summary>
    public void WriteKeyField(FieldEntry field) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(unchecked((byte)(-53)));
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Key);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Value);
    }
    /// <summary>
    /// Produces exactly the same bytes as WriteRecord, flag byte 0 included.
    /// </summary>
    public void WriteRecordEntry(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)0);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    /// <summary>
    /// Works the same way as WriteRawSegment, but uses its own tag byte and a buffer of at most 11
    /// bytes. For length 30, the reads are 11, 11 and 8.
    /// </summary>
    public void WritePackedSegment(System.IO.Stream source, long offset, long length) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)168);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(length);
        long position = source.Position;
        try {
            source.Seek(offset, System.IO.SeekOrigin.Begin);
            byte[] buffer = new byte[System.Math.Min((int)length, 11)];
            int read;
            long total = 0L;
            while ((read = source.Read(buffer, 0, (int)System.Math.Min(length - total, (long)buffer.Length))) > 0) {
                total += read;
                VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(buffer, 0, read);
            }
        } finally {
            source.Seek(position, System.IO.SeekOrigin.Begin);
        }
    }
    /// <summary>
    /// Same layout as WriteRecord, except that the flag byte is 1. WriteMarkedEntry,
    /// WriteMarkedBlock, WriteMarkedItem and WriteMarkedData all produce this same byte sequence.
    /// </summary>
    public void WriteMarkedRecord(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)1);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    /// <summary>
    /// Writes nothing, so nothing has to be called at the end for the output to be complete.
    /// </summary>
    public void Complete() {
    }
    public void WriteMarkedEntry(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)1);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    public void WriteMarkedBlock(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)1);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    /// <summary>
    /// Same copy loop as WriteRawSegment, with its own tag byte and a buffer of at most 35 bytes.
    /// For length 70, the reads are 35 and 35.
    /// </summary>
    public void WriteStoredSegment(System.IO.Stream source, long offset, long length) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(unchecked((byte)(-58)));
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(length);
        long position = source.Position;
        try {
            source.Seek(offset, System.IO.SeekOrigin.Begin);
            byte[] buffer = new byte[System.Math.Min((int)length, 35)];
            int read;
            long total = 0L;
            while ((read = source.Read(buffer, 0, (int)System.Math.Min(length - total, (long)buffer.Length))) > 0) {
                total += read;
                VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(buffer, 0, read);
            }
        } finally {
            source.Seek(position, System.IO.SeekOrigin.Begin);
        }
    }
    public void WriteMarkedItem(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)1);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    /// <summary>
    /// Same key and value layout as WriteKeyField, under a different tag byte.
    /// </summary>
    public void WriteNameField(FieldEntry field) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(unchecked((byte)(-39)));
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Key);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Value);
    }
    /// <summary>
    /// Same key and value layout, with tag byte 118.
    /// </summary>
    public void WriteValueField(FieldEntry field) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)118);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Key);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Value);
    }
    /// <summary>
    /// Same key and value layout, with tag byte 48.
    /// </summary>
    public void WriteIndexField(FieldEntry field) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)48);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Key);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Value);
    }
    /// <summary>
    /// Same key and value layout, under its own tag byte.
    /// </summary>
    public void WriteFlagField(FieldEntry field) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(unchecked((byte)(-66)));
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Key);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Value);
    }
    public void WriteMarkedData(DataRecord record, byte[] data) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.Start);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write((byte)1);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(record.Id);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data.Length);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(data);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(RecordMarkers.End);
    }
    /// <summary>
    /// Same key and value layout, under its own tag byte. A reader has to tell the field kinds
    /// apart by the tag alone.
    /// </summary>
    public void WriteExtraField(FieldEntry field) {
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(unchecked((byte)(-79)));
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Key);
        VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write(field.Value);
    }

    /// <summary>
    /// The output stream is handed straight to the base constructor, and this class adds no setup
    /// of its own.
    /// </summary>
    public RecordWriter(System.IO.Stream output) : base(output) {
    }
}
