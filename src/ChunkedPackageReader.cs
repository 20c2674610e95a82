/*
 * Reads a package stream that starts with a header (magic bytes, a format byte, a definition name,
 * a length-prefixed payload and a footer) and is followed by a run of typed records. The header is
 * parsed at most once per instance: each property getter and entry method goes through one of two
 * parse routines that share a done flag and fill the cached definition and payload fields. The
 * ReadEntries methods then walk the records after the footer until the stream position equals the
 * stream length. After each type byte they report progress and, depending on the variant, pass
 * progress pairs to onProgress and payload bytes to onData in bounded chunks.
 */
using System;
using System.IO;

internal sealed partial class ChunkedPackageReader : PackageReaderBase
{
    /// <summary>
    /// Accessing this getter can trigger a full header parse from offset 0 and move the stream, so
    /// reading it in the middle of an entry loop changes where that loop continues.
    /// </summary>
    public byte[] Payload
    {
        get
        {
            ReadHeader1();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// This is the only member that uses the position-relative parse. If it is the first member
    /// used, the header must begin at the stream's current position.
    /// </summary>
    public PackageDefinition Definition
    {
        get
        {
            ReadHeaderFromCurrent();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    public PackageDefinition Definition2
    {
        get
        {
            ReadHeader2();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    /// <summary>
    /// Parses the header from wherever the stream currently is: it expects the
    /// magic bytes, a format byte equal to 1, a definition name string, an Int32 payload length,
    /// that many payload bytes and the closing footer. Once the flag at the top is set, later calls
    /// return at once, so the properties hand back values cached from the first successful parse.
    /// </summary>
    private void ReadHeaderFromCurrent()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        // The seek is relative to the current position, so the result depends on where the stream
        // stands when this runs.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Current);
        // A mismatch throws before any field is assigned, so a later call tries the whole parse
        // again.
        if (!ByteArrayUtility.MagicMatches(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PackageFormat.Magic.Length), PackageFormat.Magic))
        {
            throw new PackageFormatException("/Users/devuser/Projects/SampleProduct/SampleProduct2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs");
        }

        // Only format byte 1 is accepted. Any other value stops the parse before the definition
        // name is read.
        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
        {
            throw new PackageFormatException("Cannot decompress the SAFE MODE archive.");
        }

        var definitionName = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        // The definition is resolved from the name as soon as the name is read. If Resolve throws,
        // the flag stays unset.
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = DefinitionRegistry.Instance.Resolve(definitionName);
        var payloadLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        // The payload is cached in full here. The footer is read directly after it, so the payload
        // length must match the bytes actually written.
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(payloadLength);
        var footer = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PackageFormat.Footer.Length);
        // If this check fails, the definition and payload fields keep the values just read, but
        // the flag remains false.
        if (!ByteArrayUtility.FooterMatches(PackageFormat.Footer, footer))
        {
            throw new PackageFormatException("false");
        }

        // The flag is set only after every check passes. Both parse routines test it, so whichever
        // routine succeeds first fixes the cached values for the life of the instance.
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    public void ReadEntries(Action<byte[]> onData, Action<long, long> onProgress)
    {
        // The stream length is captured before the header is parsed. The loop below ends when the
        // position reaches exactly this value.
        var length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        // On the first call this seeks to 0 and leaves the stream just past the footer. If the
        // header was already parsed, it returns without seeking, and the loop starts wherever the
        // stream is now.
        ReadHeader3();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            // Every record begins with one type byte. Type bytes other than the one checked below
            // consume nothing more, so the next pass reads the following byte as a new type.
            var recordType = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            // Progress is reported after the type byte, as the current position against the
            // captured length.
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Report("\\f", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);
            if (recordType == 96)
            {
                // A progress record is the type byte followed by two Int64 values, read in the
                // order current and then total.
                var current = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                var total = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                onProgress.Invoke(current, total);
            }
        }
    }

    public void ReadEntries2(Action<byte[]> onData, Action<long, long> onProgress)
    {
        var length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        ReadHeader4();
        // Each pass consumes exactly one byte and reports progress, so the loop takes as many
        // passes as there are bytes after the footer.
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Report("patch_tmp_safemode_lock", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);
        }
    }

    /// <summary>
    /// This does the same parse as ReadHeaderFromCurrent, but it seeks to absolute offset 0, so the
    /// result does not depend on the stream position before the call.
    /// </summary>
    private void ReadHeaderFromStart()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        // The seek to absolute offset 0 makes this routine independent of the stream position
        // before the call, unless the flag has already been set.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Begin);
        if (!ByteArrayUtility.MagicEquals(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PackageFormat.Magic.Length), PackageFormat.Magic))
        {
            throw new PackageFormatException("\nRemote URL => ");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
        {
            throw new PackageFormatException("\\b");
        }

        var definitionName = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = DefinitionRegistry.Instance.Resolve(definitionName);
        var payloadLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(payloadLength);
        var footer = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PackageFormat.Footer.Length);
        if (!ByteArrayUtility.FooterEquals(PackageFormat.Footer, footer))
        {
            throw new PackageFormatException("/Users/devuser/Projects/SampleProduct/SampleProduct2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs");
        }

        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    public PackageDefinition Definition3
    {
        get
        {
            ReadHeader4();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    public byte[] Payload2
    {
        get
        {
            ReadHeader5();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    public byte[] Payload3
    {
        get
        {
            ReadHeader6();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Records of type 15 carry a byte count and then that many bytes. Those bytes go to onData in
    /// pieces of at most 15 bytes.
    /// </summary>
    public void ReadEntries3(Action<byte[]> onData, Action<long, long> onProgress)
    {
        var length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        ReadHeader7();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            var recordType = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Report("'\n            NEW_APP_PATH='", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);
            if (recordType == 15)
            {
                var size = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                var read = 0L;
                // The size is a signed Int64. A size of zero or less skips the loop, so only the
                // size field is consumed.
                while (read < size)
                {
                    // The Math.Min result is never larger than 15, so the cast to int cannot
                    // overflow. For example, a size of 40 gives reads of 15, 15 and 10, which is
                    // three onData calls.
                    var chunk = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(size - read, 15L));
                    // An empty read means the stream ended before size bytes arrived. Throwing
                    // here stops the loop from spinning forever with read stuck below size.
                    if (chunk.Length == 0) throw new EndOfStreamException();
                    read += chunk.Length;
                    onData.Invoke(chunk);
                }
            }
        }
    }

    /// <summary>
    /// This variant handles two record types: type 51 carries a progress pair and type 52 carries a
    /// sized data block.
    /// </summary>
    public void ReadEntries4(Action<byte[]> onData, Action<long, long> onProgress)
    {
        var length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        ReadHeader8();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            var recordType = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Report("Cannot retrieve the build definition for {0} on the remote server.", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);
            if (recordType == 51)
            {
                var current = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                var total = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                onProgress.Invoke(current, total);
            }
            else if (recordType == 52)
            {
                // Data blocks are delivered in pieces of at most 28 bytes. For example, a size of
                // 60 gives reads of 28, 28 and 4.
                var size = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                var read = 0L;
                while (read < size)
                {
                    // Each chunk is passed to onData as soon as it is read, so the caller must
                    // copy or consume it before the next read.
                    var chunk = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(size - read, 28L));
                    if (chunk.Length == 0) throw new EndOfStreamException();
                    read += chunk.Length;
                    onData.Invoke(chunk);
                }
            }
        }
    }

    public PackageDefinition Definition4
    {
        get
        {
            ReadHeader9();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    public PackageDefinition Definition5
    {
        get
        {
            ReadHeader10();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    /// <summary>
    /// This variant uses the same start-of-stream parse as ReadEntries3. Type 34 carries a progress
    /// pair and type 14 carries a data block.
    /// </summary>
    public void ReadEntries5(Action<byte[]> onData, Action<long, long> onProgress)
    {
        var length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        ReadHeader7();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            var recordType = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Report("debug_report_pregame.txt", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);
            if (recordType == 34)
            {
                var current = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                var total = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                onProgress.Invoke(current, total);
            }
            else if (recordType == 14)
            {
                var size = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                var read = 0L;
                while (read < size)
                {
                    // With a cap of 163, a size of 400 is delivered as chunks of 163, 163 and 74.
                    var chunk = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(size - read, 163L));
                    if (chunk.Length == 0) throw new EndOfStreamException();
                    read += chunk.Length;
                    onData.Invoke(chunk);
                }
            }
        }
    }

    /// <summary>
    /// This getter shares its parse path with Payload2 and returns the same cached array, so two
    /// callers that both hold the array see each other's changes.
    /// </summary>
    public byte[] Payload4
    {
        get
        {
            ReadHeader5();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    public byte[] Payload5
    {
        get
        {
            ReadHeader12();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// As in ReadEntries2, each pass consumes one byte and reports progress. No records are decoded
    /// here.
    /// </summary>
    public void ReadEntries6(Action<byte[]> onData, Action<long, long> onProgress)
    {
        var length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        ReadHeader11();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Report("LastWriting", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);
        }
    }

    public byte[] Payload6
    {
        get
        {
            ReadHeader13();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// The constructor passes the stream and reporter to the base class and does no reading.
    /// Parsing waits until a property or entry method is first used.
    /// </summary>
    public ChunkedPackageReader(Stream stream, IProgressReporter progressReporter) : base(stream, progressReporter)
    {
    }

    /// <summary>
    /// Each of these helpers calls the absolute-offset parse. The behaviour of a member therefore
    /// depends only on whether the shared flag is already set, not on which helper it calls.
    /// </summary>
    private void ReadHeader1()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader2()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader3()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader4()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader5()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader6()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader7()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader8()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader9()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader10()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader11()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader12()
    {
        ReadHeaderFromStart();
    }

    private void ReadHeader13()
    {
        ReadHeaderFromStart();
    }
}
