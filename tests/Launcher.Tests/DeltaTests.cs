using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using CalviTor.Patch.Core.IO;
using Launcher.Core;
using Xunit;

public sealed class DeltaTests : IDisposable
{
    private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

    public DeltaTests()
    {
        Directory.CreateDirectory(folder);
    }

    public void Dispose()
    {
        Directory.Delete(folder, true);
    }

    /// <summary>
    /// A delta as the patch files hold it: the header written by the project's writer, then a
    /// copy-range record (tag 0x22) and a new-data record (tag 0x0E).
    /// </summary>
    private static byte[] MakeDelta(byte[] oldBytes, long copyOffset, long copyLength, byte[] newData)
    {
        MemoryStream delta = new MemoryStream();
        new PatchStreamWriter(delta).WriteBlockFlagged(new BundleInfo { Id = "SHA1" }, SHA1.HashData(oldBytes));
        BinaryWriter records = new BinaryWriter(delta);
        // Each record is a tag byte followed by little-endian longs: offset then length for 0x22,
        // and length then the bytes themselves for 0x0E.
        records.Write((byte)0x22);
        records.Write(copyOffset);
        records.Write(copyLength);
        records.Write((byte)0x0E);
        records.Write((long)newData.Length);
        records.Write(newData);
        return delta.ToArray();
    }

    [Fact]
    public void DeltaRebuildsTheNewFile()
    {
        byte[] oldBytes = Encoding.ASCII.GetBytes("0123456789abcdefghij");
        byte[] added = Enumerable.Range(0, 500).Select(i => (byte)i).ToArray();
        string oldFile = Path.Combine(folder, "old.bin");
        string deltaFile = Path.Combine(folder, "old.bin.delta");
        string newFile = Path.Combine(folder, "new.bin");
        File.WriteAllBytes(oldFile, oldBytes);
        // Copying 6 bytes from offset 10 of "0123456789abcdefghij" gives "abcdef", so the new file
        // should be those 6 bytes followed by the 500 added ones, 506 in all.
        File.WriteAllBytes(deltaFile, MakeDelta(oldBytes, 10, 6, added));

        DeltaPatcher.Apply(oldFile, deltaFile, newFile);

        Assert.Equal(Encoding.ASCII.GetBytes("abcdef").Concat(added), File.ReadAllBytes(newFile));
    }

    [Fact]
    public void DeltaWithABadHeaderIsRefusedBeforeTheNewFileIsMade()
    {
        byte[] oldBytes = Encoding.ASCII.GetBytes("old");
        string oldFile = Path.Combine(folder, "old.bin");
        string deltaFile = Path.Combine(folder, "delta");
        string newFile = Path.Combine(folder, "new.bin");
        File.WriteAllBytes(oldFile, oldBytes);
        byte[] badSignature = MakeDelta(oldBytes, 0, 1, new byte[0]);
        // Flipping the first byte spoils the header; the new file must still be absent afterwards,
        // so the header has to be checked before the output is created.
        badSignature[0] ^= 0xFF;
        File.WriteAllBytes(deltaFile, badSignature);

        Assert.Throws<BundleException>(() => DeltaPatcher.Apply(oldFile, deltaFile, newFile));
        Assert.False(File.Exists(newFile));

        // Cutting 4 bytes leaves the 0x0E record 4 short of its 10 bytes. It runs on a task with a
        // 30-second wait, so a patcher that blocks waiting for bytes fails the test instead of
        // hanging it. Wait wraps the error in an AggregateException.
        byte[] truncated = MakeDelta(oldBytes, 0, 1, new byte[10]);
        File.WriteAllBytes(deltaFile, truncated.Take(truncated.Length - 4).ToArray());
        Task apply = Task.Run(() => DeltaPatcher.Apply(oldFile, deltaFile, newFile));
        AggregateException error = Assert.Throws<AggregateException>(() => apply.Wait(TimeSpan.FromSeconds(30)));
        Assert.IsType<EndOfStreamException>(error.InnerException);
    }

    [Fact]
    public void EverySegmentWriterCopiesFromTheAbsoluteOffsetAndPutsTheSourceBack()
    {
        MemoryStream output = new MemoryStream();
        RecordWriter records = new RecordWriter(output);
        PatchStreamWriter patches = new PatchStreamWriter(output);
        VVVVWVWVWWVWWVVWWVWWWVWVVWWVWVVVVWWVWVVVWVVVWVV copies = new VVVVWVWVWWVWWVVWWVWWWVWVVWWVWVVVVWWVWVVVWVVVWVV(output);
        Action<Stream, long, long>[] segments =
        {
            records.WriteRawSegment, records.WritePackedSegment, records.WriteStoredSegment,
            patches.WriteSegmentFE, patches.WriteSegment58, patches.WriteSegmentC5, patches.WriteSegmentB2, patches.WriteSegmentD7, patches.WriteSegmentDF, patches.WriteSegment51, patches.WriteSegment4E, patches.WriteSegment4A,
            copies.WWVWWVWWWWWVWVVWVWWVVWWWVVVVWWVVWWVWWVVWWVWVVWV, copies.WVWWVWVWWVVWVVWWVWVWWVVWVWWVWVWVVWVWWWWWWWWVVWV, copies.WVWWWWVVVVWVVWWVWWWWWVWWWWWWVVWVVVVWVVVWVWVWVWW, copies.WVVVVWWVWVWWVVVVWWVWWWVVVVWVWWWVWWVVVWWWWWVVVWW, copies.WWVVVVVWVWWWWVWVWWVWWWVVWWVVWWWWWWWVVVVVVWWWWWV, copies.VVWVWVVVWWWVVWVWVVWVVWWWVWVVVWWVWVWVWVWVVVVVWWV, copies.VWVWVVWWWVVWWWVWWWWWWVVVWVVWWVWVVWVWWVWVWVVWWVV, copies.VWVWWWWWWWWWWVVWVVVVVWVWVVVVVWWVVVWWWWVVWVWVWWV, copies.VVWWWWVWVWWVWVWVWWWVWVVVVWVVWVWVWVVVWVVVVVVWVVV
        };
        // Each source byte equals its own position, so bytes 5 to 14 are expected here; reading
        // from the current position 7 instead would give 12 to 21.
        byte[] range = Enumerable.Range(5, 10).Select(i => (byte)i).ToArray();
        foreach (Action<Stream, long, long> segment in segments)
        {
            MemoryStream source = new MemoryStream(Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
            source.Position = 7;
            // Cleared for each writer so bytes left by an earlier writer cannot satisfy the check.
            output.SetLength(0);
            segment(source, 5, 10);
            byte[] written = output.ToArray();
            // The match may sit at any offset because each writer puts its own tag and length
            // ahead of the data.
            Assert.Contains(Enumerable.Range(0, written.Length - 9), at => written.Skip(at).Take(10).SequenceEqual(range));
            Assert.Equal(7, source.Position);
        }
    }

    [Fact]
    public void WriterWritesHeaderRangeAndDataRecords()
    {
        MemoryStream output = new MemoryStream();
        PatchStreamWriter writer = new PatchStreamWriter(output);
        MemoryStream source = new MemoryStream(Enumerable.Range(0, 300).Select(i => (byte)i).ToArray());
        source.Position = 7;

        writer.WriteBlockA(new BundleInfo { Id = "v1" }, new byte[] { 9, 8 });
        writer.WriteReference39(new FieldEntry { Index = 2, Size = 3 });
        writer.WriteSegment4A(source, 0, 200);

        // The id gets a two-byte big-endian length (0, 2), and the data gets a four-byte
        // little-endian one (2, 0, 0, 0). The 0x4A record takes bytes 0 to 199 from offset 0 even
        // though the source sits at position 7.
        byte[] expected = Encoding.ASCII.GetBytes("PATCH")
            .Concat(new byte[] { 0, 2, (byte)'v', (byte)'1', 2, 0, 0, 0, 9, 8 })
            .Concat(Encoding.ASCII.GetBytes(">>>"))
            .Concat(new byte[] { 0x39 }).Concat(BitConverter.GetBytes(2L)).Concat(BitConverter.GetBytes(3L))
            .Concat(new byte[] { 0x4A }).Concat(BitConverter.GetBytes(200L)).Concat(Enumerable.Range(0, 200).Select(i => (byte)i))
            .ToArray();
        Assert.Equal(expected, output.ToArray());
        Assert.Equal(7, source.Position);
    }

    [Fact]
    public void PackageFileSetOpensPresizedFilesAndClosesThem()
    {
        PackageFileSet files = new PackageFileSet(new PackageSource(), new byte[] { 1 });
        FileRequest first = new FileRequest { Key = new FileKey { Path = Path.Combine(folder, "a", "one.bin"), Entry = new BuildDefinitionEntry { Size = 100 } } };
        FileRequest second = new FileRequest { Key = new FileKey { Path = Path.Combine(folder, "two.bin"), Entry = new BuildDefinitionEntry { Size = 5 } } };
        LocalFileSystem fileSystem = new LocalFileSystem();

        // Folder "a" does not exist yet; opening has to create it.
        Stream one = files.OpenTruncated(first, fileSystem);
        Stream two = files.OpenOrCreate(second, fileSystem);
        Assert.Same(one, files.GetTruncatedStream(first, fileSystem));
        Assert.Equal(2, files.OpenStreams.Count);
        files.CloseAll();

        Assert.False(one.CanWrite);
        Assert.False(two.CanWrite);
        // Each file takes its entry's Size even though nothing was written to it.
        Assert.Equal(100, new FileInfo(first.Key.Path).Length);
        Assert.Equal(5, new FileInfo(second.Key.Path).Length);
    }
}
