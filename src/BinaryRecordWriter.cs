using System.IO;
using UnityEngine;

/// <summary>
/// Appends fixed-layout binary records to a caller-supplied stream through one shared BinaryWriter,
/// so records appear in the stream in the order the methods are called. There are two layouts. A
/// header record holds three fields taken from a RecordHeader. A link record places
/// RecordMarkers.Start, a one-byte flag, two entity ids and RecordMarkers.End. A reader must
/// consume fields in the same order and with the same widths these writes produce.
/// </summary>
internal sealed class BinaryRecordWriter : IRecordWriter
{
    /// <summary>
    /// Created once in the constructor and shared by every method. Each Write advances the
    /// underlying stream position, and nothing here locks, so concurrent calls could interleave
    /// fields from different records.
    /// </summary>
    private readonly BinaryWriter writer;
    /// <summary>
    /// Writes a header record as Kind, then Id, then Value, with no marker or length prefix before
    /// it. BinaryWriter picks the Write overload from each property's compile-time type, so each
    /// field's width comes from RecordHeader's declared types. Changing one of those types changes
    /// the byte layout.
    /// </summary>
    public void WriteHeader01(RecordHeader header)
    {
        // A reader expecting Kind first would misread every later field if these three writes were
        // reordered.
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    /// <summary>
    /// For the same header this emits the same bytes as WriteHeader01, so the stream alone cannot
    /// show which header method wrote a record.
    /// </summary>
    public void WriteHeader02(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader03(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    /// <summary>
    /// Writes a link record: RecordMarkers.Start, a flag byte, source.Id, target.Id, then
    /// RecordMarkers.End. Only the two Id values of the entities reach the stream.
    /// </summary>
    public void WriteLink01(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // The cast makes the compiler bind Write(byte), so the flag takes exactly one byte. An
        // uncast 0 would bind Write(int), emit four bytes and shift every field after it. This
        // method writes flag 0.
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader04(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader05(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink02(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Same layout as WriteLink01 but with flag byte 1. The flag is the only byte that
        // distinguishes the two record variants.
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader06(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader07(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader08(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink03(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Flag 1, as in WriteLink02. Every link record has the same size: Start, one byte, two ids
        // and End. A reader can therefore step over link records without knowing which method
        // wrote them.
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink04(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader09(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader10(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader11(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink05(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader12(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink06(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Writes flag 0, giving bytes identical to WriteLink01 for the same pair of ids.
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader13(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink07(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink08(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink09(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader14(RecordHeader header)
    {
        // Same three-field header layout. Unlike link records, headers carry no start or end
        // marker, so a reader must know from context that a header comes next.
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink10(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink11(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader15(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader16(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink12(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    /// <summary>
    /// BinaryWriter's constructor throws ArgumentNullException for a null stream and
    /// ArgumentException for a stream that is not writable. A bad stream therefore fails here,
    /// before any record is written.
    /// </summary>
    public BinaryRecordWriter(Stream stream)
    {
        // Records are written from the stream's current position onward. No method here disposes
        // the writer, so the stream stays open and its owner remains responsible for closing it.
        writer = new BinaryWriter(stream);
    }
    public void WriteHeader17(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink13(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Flag 0. Source id is written before target id; swapping the two arguments reverses the
        // direction a reader will see.
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader18(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader19(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink14(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink15(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // WriteLink15 through WriteLink18 all write flag 0 with the same five fields. Records from
        // them differ only in the ids passed in.
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink16(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink17(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink18(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink19(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Flag 1. The flag byte always sits right after the start marker, which lets a reader
        // check it before reading the ids.
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink20(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    /// <summary>
    /// Header layout again: Kind, Id, Value, each at the width of its declared type.
    /// </summary>
    public void WriteHeader20(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader21(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink21(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader22(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader23(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader24(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader25(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader26(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader27(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader28(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader29(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink22(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Flag 0, same five-field link record as the other flag-0 writers.
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink23(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteLink24(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Flag 1. Passing the same entity id as both source and target is not rejected; both ids
        // are written as given.
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader30(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink25(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader31(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink26(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader32(RecordHeader header)
    {
        // Header record with no validation of its fields. Any Kind, Id or Value the caller
        // supplies is written unchanged.
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader33(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink27(SourceEntity source, TargetEntity target, byte[] payload)
    {
        writer.Write(RecordMarkers.Start); writer.Write((byte)1); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
    public void WriteHeader34(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteHeader35(RecordHeader header)
    {
        writer.Write(header.Kind); writer.Write(header.Id); writer.Write(header.Value);
    }
    public void WriteLink28(SourceEntity source, TargetEntity target, byte[] payload)
    {
        // Flag 0, the last link writer. Because a link record always ends with RecordMarkers.End,
        // a reader that finds a different value in that position has lost alignment with the
        // record boundaries.
        writer.Write(RecordMarkers.Start); writer.Write((byte)0); writer.Write(source.Id); writer.Write(target.Id); writer.Write(RecordMarkers.End);
    }
}
