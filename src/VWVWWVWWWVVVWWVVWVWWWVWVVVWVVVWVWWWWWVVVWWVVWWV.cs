/*
 * Parses a binary file that starts with a header and then holds tagged records, walking it with
 * one shared reader field. The header is a constant-length magic, a zero byte, a string turned
 * into the location field, a length-prefixed header blob and a trailing signature. The header is
 * parsed only once and cached behind a flag, and this leaves the stream positioned at the first
 * record. Each public getter and each record walker parses the header first, directly or through a
 * one-line wrapper. The three walkers then stream two record kinds, a start/end pair and a
 * length-prefixed payload, to caller callbacks.
 */
using System;
using System.IO;

internal sealed partial class VWVWWVWWWVVVWWVVWVWWWVWVVVWVVVWVWWWWWVVVWWVVWWV : VVWWWWWWVWVVWVVWWWWWWWVWWWWWVVWVWWWVWWVVVWWVWWV {
    public WWWWWVVVWWVVVWVVVWWWVWWWWWWWVVVWVWVWVVVWWVVVWWW GetLocation() {
        // Parsing sets the location field, so this returns null or a stale value only if the
        // header was never parsed.
        ReadHeader();
        return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
    }

    /// <summary>
    /// Parses the same header layout as ReadHeader, but from the current position instead of from
    /// the start of the stream.
    /// </summary>
    private void ReadHeaderFromCurrent() {
        // The flag is set only after every check passes, so a call that threw will parse again on
        // the next call.
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) {
            return;
        }

        // Reads from the current position; the layout after it must match what ReadHeader
        // expects.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Current);

        // Reads exactly as many bytes as the expected constant holds, then passes both to the
        // comparison; a false result aborts before any field is touched.
        if (!VWVWWWWVVWWWVWWWVVVWVVVVWWWVVVVVVWVWWVWWVWVVVWW.WVWWWVWVWVVVVVWWVVWVWWVVWWVWWVVWVWVWWWVVWWWVWVW(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW.Length), VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW)) {
            throw new VWVWWVWVVWVVWWWVWWVVVWVWVWWWWVVWWVVVWVWVVWVWWWW("UpdateRestartNeeded");
        }

        // A non-zero byte here means the layout does not match, so parsing stops before reading
        // the string.
        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0) {
            throw new VWVWWVWVVWVVWWWVWWVVVWVWVWWWWVVWWVVVWVWVVWVWWWW("RelativePath");
        }

        // BinaryReader.ReadString reads a 7-bit-encoded length prefix and then that many UTF-8
        // bytes.
        string path = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = WVVWWVWVVVWWWVVVVVWWWVWVVWWWVWVVWVVWVWVVWVVWWVW.VWWWWWVWVWVVVWVWVVWVWWWWWVWWWWVVVWWWVWVWVVWVVVW.VVWVWWWVVWWWWWVWWVVVVVVVWVVVVVVWVVWWVVVWWVVVVVV(path);

        // A negative length makes ReadBytes throw; a length past the end returns fewer bytes
        // without an error.
        int headerLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(headerLength);

        byte[] signature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV.Length);

        // This uses a different check method from ReadHeader's signature check, so the two paths
        // may accept different signatures.
        if (!VWVWWWWVVWWWVWWWVVVWVVVVWWWVVVVVVWVWWVWWVWVVVWW.WWVWWWWWVVVVWWVVWWWVWWWVVVWVWVWVWWWWVWWWWVWWVVV(VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV, signature)) {
            throw new VWVWWVWVVWVVWWWVWWVVVWVWVWWWWVVWWVVVWVWVVWVWWWW("TryDownloadUpdaterSafeModeArchive");
        }

        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Only the first header parse seeks, so a second walk on the same instance starts where the
    /// previous one stopped, and after a full walk it reads nothing.
    /// </summary>
    public void ReadVersions(Action<byte[]> onChunk, Action<long, long> onRange) {
        // The length is taken once, so the loop ends only when the position lands exactly on it; a
        // short final read ends in an exception instead.
        long length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        WVWWVWVVVWWVWWWWWVVWVWVVWVWWVVVWWVWWVVWWWVWWVWW();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length) {
            byte marker = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            // Progress is reported after the marker byte is consumed, so the position passed here
            // is one past the marker.
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW("v", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);

            if (marker == 16) {
                long start = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long end = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                // A range record is the marker plus two Int64 values, 17 bytes in all.
                onRange.Invoke(start, end);
            }
            else if (marker == unchecked((byte)(-176))) {
                long total = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long read = 0;

                // Payloads are delivered in pieces of at most 169 bytes; a total of 400 gives
                // callbacks of 169, 169 and 62.
                while (read < total) {
                    byte[] chunk = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(
                        (int) Math.Min(total - read, 169L)
                    );
                    // ReadBytes returns an empty array at end of stream, and without this check a
                    // truncated payload would loop forever.
                    if (chunk.Length == 0) throw new EndOfStreamException();
                    read += chunk.Length;
                    onChunk.Invoke(chunk);
                }
            }
        }
    }

    public byte[] GetHeaderData() {
        WVVWVWWVWVVWWWVVWWWVVVWVWVVVWWVVVVWVVWVWWVVWVWW();
        return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
    }

    /// <summary>
    /// Same record walk as ReadVersions, with markers 106 and 100 and payload pieces of at most 120
    /// bytes.
    /// </summary>
    public void ReadEntries(Action<byte[]> onChunk, Action<long, long> onRange) {
        long length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        WWWVWVWVWVWWVWWWWVVWVVVVWWWVVWWWVWVWWVVWWWVVWVV();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length) {
            byte marker = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW("Entries", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);

            if (marker == 106) {
                long start = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long end = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                onRange.Invoke(start, end);
            }
            else if (marker == unchecked((byte)(-156))) {
                long total = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long read = 0;

                while (read < total) {
                    byte[] chunk = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(
                        (int) Math.Min(total - read, 120L)
                    );
                    if (chunk.Length == 0) throw new EndOfStreamException();
                    read += chunk.Length;
                    onChunk.Invoke(chunk);
                }
            }
        }
    }

    /// <summary>
    /// Parses from the very start of the stream, unlike ReadHeaderFromCurrent, and leaves the
    /// position just after the signature, where the record walkers begin.
    /// </summary>
    private void ReadHeader() {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) {
            return;
        }

        // Seeking requires a seekable stream; the walkers also read Length and Position, which
        // need the same.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Begin);

        if (!VWVWWWWVVWWWVWWWVVVWVVVVWWWVVVVVVWVWWVWWVWVVVWW.WWVWWWVVVWVVWWWWWWVWWVVWVWVWVVWWVVWWWWWVVVVWWVV(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW.Length), VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW)) {
            throw new VWVWWVWVVWVVWWWVWWVVVWVWVWWWWVVWWVVVWVWVVWVWWWW("DBG");
        }

        // The zero byte sits between the magic and the length-prefixed string.
        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0) {
            throw new VWVWWVWVVWVVWWWVWWVVVWVWVWWWWVVWWVVVWVWVVWVWWWW("/Users/devuser/Projects/SampleProduct/SampleClient/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs");
        }

        string path = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = WVVWWVWVVVWWWVVVVVWWWVWVVWWWVWVVWVVWVWVVWVVWWVW.VWWWWWVWVWVVVWVWVVWVWWWWWVWWWWVVVWWWVWVWVVWVVVW.VVWVWWWVVWWWWWVWWVVVVVVVWVVVVVVWVVWWVVVWWVVVVVV(path);

        // The header blob length is a little-endian Int32, as BinaryReader reads it.
        int headerLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(headerLength);

        // The signature length is fixed by the constant's length, so it takes no prefix.
        byte[] signature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV.Length);

        if (!VWVWWWWVVWWWVWWWVVVWVVVVWWWVVVVVVWVWWVWWVWVVVWW.VVVWWVWWWWWWVVVVVVVWWVWWWVVVVWVWWWWWWWVWVWWVVWW(VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV, signature)) {
            throw new VWVWWVWVVWVVWWWVWWVVVWVWVWWWWVVWWVVVWVWVVWVWWWW("Update process started.");
        }

        // Later calls return at once and keep the location field and header blob from this parse.
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Differs from GetLocation only in going through a wrapper; both run the same ReadHeader.
    /// </summary>
    public WWWWWVVVWWVVVWVVVWWWVWWWWWWWVVVWVWVWVVVWWVVVWWW GetVerifiedLocation() {
        WVVWWVWWWWVWWWVWVWWVVWWVVVVWWVVVWVWVWWWWWWWVVWV();
        return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
    }

    /// <summary>
    /// Same record walk with markers 58 and 60 and payload pieces of at most 195 bytes.
    /// </summary>
    public void ReadAttributes(Action<byte[]> onChunk, Action<long, long> onRange) {
        long length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;
        VWWWWVVVVVWVWVWVVWWVVVWVVWWVWWVVVWVVVWWVWVWWWVW();
        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length) {
            byte marker = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.VVVVWWWVWWVWVVWWWVWWVVVWWWWVVVWWVVVWWWVWVVVVVWW("Attributes", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);

            if (marker == 58) {
                long start = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long end = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                onRange.Invoke(start, end);
            }
            else if (marker == 60) {
                long total = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long read = 0;

                while (read < total) {
                    byte[] chunk = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(
                        (int) Math.Min(total - read, 195L)
                    );
                    if (chunk.Length == 0) throw new EndOfStreamException();
                    read += chunk.Length;
                    onChunk.Invoke(chunk);
                }
            }
        }
    }

    /// <summary>
    /// Each of these five wrappers only calls ReadHeader, and each public entry point other than
    /// GetLocation uses one of them.
    /// </summary>
    private void VWWWWVVVVVWVWVWVVWWVVVWVVWWVWWVVVWVVVWWVWVWWWVW()
    {
        ReadHeader();
    }

    private void WVVWVWWVWVVWWWVVWWWVVVWVWVVVWWVVVVWVVWVWWVVWVWW()
    {
        ReadHeader();
    }

    private void WVVWWVWWWWVWWWVWVWWVVWWVVVVWWVVVWVWVWWWWWWWVVWV()
    {
        ReadHeader();
    }

    private void WVWWVWVVVWWVWWWWWVVWVWVVWVWWVVVWWVWWVVWWWVWWVWW()
    {
        ReadHeader();
    }

    private void WWWVWVWVWVWWVWWWWVVWVVVVWWWVVWWWVWVWWVVWWWVVWVV()
    {
        ReadHeader();
    }
}
