/*
 * Reads a binary update file through one shared BinaryReader. A header reader checks the leading
 * magic bytes, a format byte, a version string, a length-prefixed byte block and a key block. It
 * then caches the version and block in fields and sets a loaded flag. The header readers differ in
 * start position, expected format byte and which CryptoUtility comparison they call, and the
 * public properties and apply methods reach them through small wrapper methods. Because all
 * readers share one flag, the first to succeed decides the cached values and later calls skip
 * reading. The apply methods then walk the rest of the stream as command records, passing backup
 * ranges and chunked patch data to caller callbacks.
 */
using System;
using System.IO;

public partial class UpdatingContext : UpdateContextBase
{
    /// <summary>
    /// Reads the header from the reader's current position, since a zero seek from Current does not
    /// move it. It expects format byte 0 and compares the key block with CompareKey. Hash,
    /// FromVersion and ContextHash reach it through ReadMetadata and ReadContextHeader.
    /// </summary>
    private void ReadHeader()
    {
        // Once any header reader has set the shared flag, this returns at once, so the cached
        // version and bytes stay those of whichever reader succeeded first.
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) return;

        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Current);

        if (!CryptoUtility.CompareHeader(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.Header.Length), UpdateConstants.Header))
        {
            throw new UpdateException("The URL parameter for this WebRequest is empty!");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0)
        {
            throw new UpdateException("File {0}/{1}");
        }

        // ReadString reads a 7-bit-encoded length prefix followed by the string bytes; the parsed
        // version is cached for Version, FromVersion and TargetVersion.
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = VersionParser.Default.Parse(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString());
        // A negative size from the file makes the following ReadBytes throw
        // ArgumentOutOfRangeException.
        int updateSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(updateSize);

        // The key block is as long as UpdateConstants.PublicKey and follows the variable-length
        // block directly.
        byte[] cryptedPassword = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.PublicKey.Length);

        if (!CryptoUtility.CompareKey(UpdateConstants.PublicKey, cryptedPassword))
        {
            throw new UpdateException("Attributes");
        }

        // The flag is set only after every check passes, so a thrown exception leaves it false and
        // the next access reads the header again.
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Loads through ReadMetadata, which is ReadHeader, before returning the cached block; the same
    /// field backs every hash-style property here.
    /// </summary>
    public byte[] Hash
    {
        get
        {
            ReadMetadata();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Reads the header through ReadUpdateHeader, which is ReadVerifiedHeader, then consumes
    /// records until the position equals the stream length. Each record is one command byte
    /// followed by either two Int64 values for the backup callback, or an Int64 length and that
    /// many data bytes for the update callback.
    /// </summary>
    public void ApplyOperations(Action<byte[]> onApplyUpdateOperation, Action<long, long> onApplyBackupOperation)
    {
        // Length is taken once before the loop, and the loop ends only when the position matches
        // it exactly.
        long length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

        // If a header was already read, this neither seeks nor reads, so records are taken from
        // wherever the reader currently stands.
        ReadUpdateHeader();

        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            byte command = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();

            // The position passed here is already past the command byte.
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Trace("Fixed attributes for {0}", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);

            // (byte)(-79) is 177. Command bytes matching neither branch are skipped, and the loop
            // reads the next byte as a new command.
            if (command == unchecked((byte)(-79)))
            {
                long seek = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long length_backup = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                onApplyBackupOperation(seek, length_backup);
            }
            else if (command == unchecked((byte)(-38)))
            {
                long patchLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                long bytesWritten = 0;
                while (bytesWritten < patchLength)
                {
                    // Data is passed in pieces of at most 78 bytes; a patch length of 200 gives
                    // calls with 78, 78 and 44 bytes.
                    byte[] data = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(patchLength - bytesWritten, 78));
                    // ReadBytes returns an empty array only at end of stream; throwing here keeps
                    // a truncated patch from looping forever.
                    if (data.Length == 0) throw new EndOfStreamException();
                    bytesWritten += data.Length;

                    onApplyUpdateOperation(data);
                }
            }
        }
    }

    /// <summary>
    /// Same layout as the other header readers, starting at offset 0 and expecting format byte 1.
    /// </summary>
    private void ReadApplyOperationsHeader()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) return;

        // This seeks to the start, so the header is read from the first byte of the file.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Begin);

        // The magic is checked with CheckSignature and the key block with VerifySignature, unlike
        // ReadHeader's CompareHeader and CompareKey.
        if (!CryptoUtility.CheckSignature(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.Header.Length), UpdateConstants.Header))
        {
            throw new UpdateException("\nRemote URL => ");
        }

        // This reader expects format byte 1, while ReadHeader and ReadFromFile expect 0, so a file
        // accepted by one group is rejected by the other.
        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
        {
            throw new UpdateException("Remote URL => ");
        }

        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = VersionParser.Default.Parse(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString());
        int updateSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(updateSize);

        byte[] cryptedPassword = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.PublicKey.Length);

        if (!CryptoUtility.VerifySignature(UpdateConstants.PublicKey, cryptedPassword))
        {
            throw new UpdateException("Update process failed because the disk is full.");
        }

        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Loads through ReadUpdateHeader, which is ReadVerifiedHeader and expects format byte 1.
    /// </summary>
    public byte[] UpdateHash
    {
        get
        {
            ReadUpdateHeader();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Seeks to offset 0 and expects format byte 0. It checks the magic with MatchBytes and the key
    /// with CheckSignature; FileHash and OperationType reach it.
    /// </summary>
    private void ReadFromFile()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) return;

        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Begin);

        if (!CryptoUtility.MatchBytes(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.Header.Length), UpdateConstants.Header))
        {
            throw new UpdateException("Update failed");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0)
        {
            throw new UpdateException("macOS Updater: Failed to create or start helper script.");
        }

        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = VersionParser.Default.Parse(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString());
        int updateSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(updateSize);

        byte[] cryptedPassword = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.PublicKey.Length);

        if (!CryptoUtility.CheckSignature(UpdateConstants.PublicKey, cryptedPassword))
        {
            throw new UpdateException("Update");
        }

        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Loads through ReadPatchHeader, which is ReadApplyOperationsHeader. It returns the same field
    /// as TargetVersion and FromVersion, filled by whichever reader ran first.
    /// </summary>
    public UpdateVersion Version
    {
        get
        {
            ReadPatchHeader();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    public UpdateVersion FromVersion
    {
        get
        {
            ReadMetadata();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    public byte[] ContextHash
    {
        get
        {
            ReadContextHeader();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    public UpdateVersion TargetVersion
    {
        get
        {
            ReadApplyOperationsHeader();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    /// <summary>
    /// Uses the same record loop as ApplyOperations, but takes its header from
    /// ReadApplyOperationsHeader. The backup command is 16, the patch command is (byte)(-98), that
    /// is 158, and data pieces are at most 34 bytes.
    /// </summary>
    public void ApplyUpdateOperations(Action<byte[]> onApplyUpdateOperation, Action<long, long> onApplyBackupOperation)
    {
        long length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

        ReadOperationsHeader();

        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            byte command = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();

            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Trace("Unable to start the application\n", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);

            if (command == 16)
            {
                long seek = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long length_backup = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                onApplyBackupOperation(seek, length_backup);
            }
            else if (command == unchecked((byte)(-98)))
            {
                long patchLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                long bytesWritten = 0;
                while (bytesWritten < patchLength)
                {
                    // A 100-byte patch is delivered as 34, 34 and 32 bytes.
                    byte[] data = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(patchLength - bytesWritten, 34));
                    if (data.Length == 0) throw new EndOfStreamException();
                    bytesWritten += data.Length;

                    onApplyUpdateOperation(data);
                }
            }
        }
    }

    public byte[] VerifiedHash
    {
        get
        {
            ReadVerifiedHeader();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Starts at offset 0 and expects format byte 1, like ReadApplyOperationsHeader.
    /// </summary>
    private void ReadVerifiedHeader()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) return;

        // Seeking to the start means each fresh load reads from byte 0, wherever an earlier failed
        // attempt stopped.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Begin);

        if (!CryptoUtility.VerifySignature(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.Header.Length), UpdateConstants.Header))
        {
            throw new UpdateException("===> Debug Mode: ENABLED <===");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
        {
            throw new UpdateException("Verified {0} files. All good.");
        }

        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = VersionParser.Default.Parse(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString());
        int updateSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(updateSize);

        byte[] cryptedPassword = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.PublicKey.Length);

        if (!CryptoUtility.MatchBytes(UpdateConstants.PublicKey, cryptedPassword))
        {
            throw new UpdateException("Size");
        }

        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    public byte[] FileHash
    {
        get
        {
            ReadFileHeader();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Takes its header via ReadPatchHeader. The backup command is (byte)(-88), that is 168, and
    /// the patch command is 198. Pieces are at most 66 bytes, so a 150-byte patch arrives as 66, 66
    /// and 18.
    /// </summary>
    public void ApplyFileOperations(Action<byte[]> onApplyUpdateOperation, Action<long, long> onApplyBackupOperation)
    {
        long length = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

        ReadPatchHeader();

        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != length)
        {
            byte command = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();

            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Trace("Update context initializing...", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, length);

            if (command == unchecked((byte)(-88)))
            {
                long seek = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                long length_backup = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                onApplyBackupOperation(seek, length_backup);
            }
            else if (command == 198)
            {
                long patchLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                long bytesWritten = 0;
                while (bytesWritten < patchLength)
                {
                    byte[] data = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(patchLength - bytesWritten, 66));
                    if (data.Length == 0) throw new EndOfStreamException();
                    bytesWritten += data.Length;

                    onApplyUpdateOperation(data);
                }
            }
        }
    }

    /// <summary>
    /// Expects format byte 1 and checks the magic with VerifySignature and the key block with
    /// BytesEqual.
    /// </summary>
    private void ReadTrailingHeader()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW) return;

        // This reads from the current position rather than seeking to an absolute offset.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Current);

        if (!CryptoUtility.VerifySignature(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.Header.Length), UpdateConstants.Header))
        {
            throw new UpdateException("From");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
        {
            throw new UpdateException("Update");
        }

        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = VersionParser.Default.Parse(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString());
        int updateSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(updateSize);

        byte[] cryptedPassword = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(UpdateConstants.PublicKey.Length);

        if (!CryptoUtility.BytesEqual(UpdateConstants.PublicKey, cryptedPassword))
        {
            throw new UpdateException("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs");
        }

        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Returns the cached byte block after ReadFromFile, the same data FileHash returns.
    /// </summary>
    public byte[] OperationType
    {
        get
        {
            ReadFromFile();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// One reader shared by every header reader and apply loop; its position carries over between
    /// calls.
    /// </summary>
    private BinaryReader WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV;

    /// <summary>
    /// Receives a message plus the current position and stream length for each command record.
    /// </summary>
    private IProgressReporter WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW;

    /// <summary>
    /// Version parsed from the header string by whichever reader loaded it.
    /// </summary>
    private UpdateVersion WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;

    /// <summary>
    /// Variable-length block read after the version string; every hash-style property returns it.
    /// </summary>
    private byte[] VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;

    /// <summary>
    /// Set after a header read passes all checks; every header reader tests it first.
    /// </summary>
    private bool VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW;

    /// <summary>
    /// Hash and FromVersion use this path, so both read with ReadHeader from the current position.
    /// </summary>
    private void ReadMetadata()
    {
        ReadHeader();
    }

    private void ReadContextHeader()
    {
        ReadHeader();
    }

    private void ReadFileHeader()
    {
        ReadFromFile();
    }

    /// <summary>
    /// Used by ApplyOperations and UpdateHash.
    /// </summary>
    private void ReadUpdateHeader()
    {
        ReadVerifiedHeader();
    }

    private void ReadPatchHeader()
    {
        ReadApplyOperationsHeader();
    }

    private void ReadOperationsHeader()
    {
        ReadApplyOperationsHeader();
    }
}
