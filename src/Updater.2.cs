/*
 * Reads a binary patch stream through one shared BinaryReader. The stream starts with a header: a
 * keyword, a flag byte, a serialized launcher snapshot, a length-prefixed log block and a closing
 * signature keyword. A body of records follows, each opening with a one-byte tag. Five loader
 * methods parse the header; they differ in whether they rewind first and whether the flag byte
 * must be 0x00 or 0x01, and each stores the snapshot and log bytes in shared fields and sets one
 * shared loaded flag. The three patch methods run a loader so the reader sits past the header,
 * then walk the records to the end, sending progress records to one callback and file data to
 * another in fixed-size chunks.
 */
using System;
using System.IO;

public partial class Updater
{
    /// <summary>
    /// Parses the header starting wherever the reader currently is and expects flag byte 0x01;
    /// EnsureNewPatchDataLoaded runs it before the new-patch loop.
    /// </summary>
    void IfNewPatchNeedsToBeReadThenReadIt()
    {
        // The loaded flag is shared by all five loaders, so once any of them has succeeded this
        // returns at once and the snapshot and log bytes stay as that earlier loader left them.
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        // An offset of 0 from Current keeps the position, so the keyword must start exactly where
        // the reader already is.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Current);
        // Reads exactly as many bytes as the keyword is long; a read cut short by the end of the
        // stream gives a shorter array to compare.
        if (!ByteArrayUtils.AreEqual(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SET_URL_LFD.Length), PatchingConventions.KEYWORD_SET_URL_LFD))
        {
            throw new LauncherException("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/BackgroundLauncherUpdater.cs");
        }

        // ReadByte throws EndOfStreamException if the stream ends here; any value other than 0x01
        // is rejected, while three other loaders require 0x00 at this position instead.
        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0x01)
        {
            throw new LauncherException("Unable to read launcher log snapshot: ");
        }

        // BinaryReader.ReadString reads a 7-bit encoded length prefix and then that many bytes of
        // text; the deserialized result replaces the shared snapshot.
        var launcherLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = LauncherSnapshotSerializer.Instance.Deserialize(launcherLogSignature);

        // The Int32 length comes from the stream; ReadBytes throws on a negative value and returns
        // fewer bytes than asked if the stream ends first, so the stored log can be shorter than
        // logSize.
        var logSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(logSize);

        // The closing keyword must follow the log block directly; if the length field was off,
        // these bytes come from the wrong place and the check throws.
        var beLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SIGNATURE_LFD.Length);
        if (!ByteArrayUtils.HaveSameBytes(PatchingConventions.KEYWORD_SIGNATURE_LFD, beLogSignature))
        {
            throw new LauncherException("===> [");
        }
        // Set only after every check passes, so a failed parse leaves the flag false and a retry
        // parses again, though fields assigned before the failure keep their new values.
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Streams the record body after the header, calling progress for tag 53 and writingDataAction
    /// for the data of tag 2 in chunks of at most 193 bytes.
    /// </summary>
    public void PatchTheNewPatchShortestPath(Action<byte[]> writingDataAction, Action<long, long> progress)
    {
        // The length is taken before the header is read; the loop then stops when the position
        // reaches it exactly.
        var maxPosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

        // Positions the reader past the header; if a loader already ran, nothing is read and the
        // body starts wherever the reader now is.
        EnsureNewPatchDataLoaded();

        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != maxPosition)
        {
            var cbyte = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();

            // Logs the position just after the tag byte against the total length, once per record.
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log("GetPatchesShortestPath", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, maxPosition);

            // A tag matched by no case reads nothing more, so the next byte is taken as the next
            // tag.
            switch (cbyte)
            {
                // A progress record is two Int64 values, passed to the callback in the order they
                // are stored.
                case 53:
                    var progressDivider = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    var progressValue = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    progress(progressDivider, progressValue);
                    break;

                // A file record is an Int64 size followed by that many raw bytes; a size of 0 or
                // below writes nothing and the loop goes on to the next tag.
                case 2:
                    var fileSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    // Counting starts at 0. For a fileSize of 500, the bytes read are 193, 193
                    // and 114.
                    long progressFile = 0;
                    while (progressFile < fileSize)
                    {
                        // The cast to int is safe because Math.Min caps the value at 193. An empty
                        // array at end of stream means the data is cut short.
                        var bytesToWrite = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int) Math.Min(fileSize - progressFile, 193L));
                        if (bytesToWrite.Length == 0) throw new EndOfStreamException();
                        progressFile += bytesToWrite.Length;

                        // Each chunk reaches the callback as its own array, so the callback
                        // receives the file in order, piece by piece.
                        writingDataAction(bytesToWrite);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Parses the header from the start of the stream and expects flag 0x00; CurrentSnapshot and
    /// LauncherLogBytes reach it through their Ensure helpers.
    /// </summary>
    void LoadLocalLogData()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        // SeekOrigin.Begin starts at the first byte, whatever the stream position was before.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Begin);
        if (!ByteArrayUtils.SequenceMatches(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SET_URL_LFD.Length), PatchingConventions.KEYWORD_SET_URL_LFD))
        {
            throw new LauncherException("Collected information on {0} local files.");
        }

        // Here the flag must be 0x00, so a stream whose header carries 0x01 fails this loader but
        // passes the new-patch one.
        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0x00)
        {
            throw new LauncherException("\n\nThe most likely reason for this is an\nAnti-Virus Scanner or Firewall running on your computer\nthat is blocking GalsaRix Virtual from running.\n\nPlease add GalsaRix Virtual as a trusted application, and try again.");
        }

        var launcherLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = LauncherSnapshotSerializer.Instance.Deserialize(launcherLogSignature);

        var logSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(logSize);

        var beLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SIGNATURE_LFD.Length);
        if (!ByteArrayUtils.ContentEquals(PatchingConventions.KEYWORD_SIGNATURE_LFD, beLogSignature))
        {
            throw new LauncherException("ERR");
        }
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Returns the snapshot after running the local-log loader; if another loader set the shared
    /// flag first, the value is whatever that loader deserialized.
    /// </summary>
    public LauncherSnapshot CurrentSnapshot
    {
        get
        {
            EnsureSnapshotLoaded();
            return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
        }
    }

    /// <summary>
    /// Same header parse as the new-patch loader, with flag 0x01 and no rewind, but with its own
    /// exception messages.
    /// </summary>
    void SetRemoteURLAndLoadLogFile()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Current);
        if (!ByteArrayUtils.BytesEqual(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SET_URL_LFD.Length), PatchingConventions.KEYWORD_SET_URL_LFD))
        {
            throw new LauncherException("\nRemote URL => ");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0x01)
        {
            throw new LauncherException("Update process failed because a file was locked by another process.");
        }

        var launcherLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = LauncherSnapshotSerializer.Instance.Deserialize(launcherLogSignature);

        var logSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(logSize);

        var beLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SIGNATURE_LFD.Length);

        if (!ByteArrayUtils.IsMatch(PatchingConventions.KEYWORD_SIGNATURE_LFD, beLogSignature))
        {
            throw new LauncherException("] process STARTED! <===");
        }
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Rewinds to the start and expects flag 0x00, like the local-log loader; both the zip patch
    /// loop and ZipUpdateLogBytes run it.
    /// </summary>
    void LoadZipUpdateLogData()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Begin);
        if (!ByteArrayUtils.Matches(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SET_URL_LFD.Length), PatchingConventions.KEYWORD_SET_URL_LFD))
        {
            throw new LauncherException(" have been replaced.");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0x00)
        {
            throw new LauncherException("Update Failed");
        }

        var launcherLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = LauncherSnapshotSerializer.Instance.Deserialize(launcherLogSignature);

        var logSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(logSize);

        var beLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SIGNATURE_LFD.Length);
        if (!ByteArrayUtils.Compare(PatchingConventions.KEYWORD_SIGNATURE_LFD, beLogSignature))
        {
            throw new LauncherException("LauncherFatal");
        }
        // The loaded flag is set on success, so a later loader or a second call returns early.
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// Same record walk as the new-patch loop, with progress tag 101, a data tag given by an
    /// unchecked byte cast, and data chunks of at most 8 bytes.
    /// </summary>
    public void PatchZipForLauncherSelfUpdatingShortestPath(Action<byte[]> writingDataAction, Action<long, long> progress)
    {
        var maxPosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

        EnsureZipUpdateDataLoaded();

        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != maxPosition)
        {
            var cbyte = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log(" have been replaced.", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, maxPosition);
            switch ((int) cbyte)
            {
                case 101:
                    var progressDivider = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    var progressValue = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    progress(progressDivider, progressValue);
                    break;

                // The unchecked cast keeps only the low eight bits of -168, giving a constant byte
                // value that the switch on the int tag can match.
                case unchecked((byte)(-168)):
                    var fileSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    // Counting starts at 0 here, as in the other two patch loops.
                    long progressFile = 0;
                    while (progressFile < fileSize)
                    {
                        // For a fileSize of 20 the reads are 8, 8 and 4 bytes, so each call to
                        // writingDataAction gets at most 8 bytes.
                        var bytesToWrite = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int) Math.Min(fileSize - progressFile, 8L));
                        if (bytesToWrite.Length == 0) throw new EndOfStreamException();
                        progressFile += bytesToWrite.Length;

                        writingDataAction(bytesToWrite);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the zip loader first; because the field is shared, the bytes returned are those of
    /// whichever loader set the flag first.
    /// </summary>
    public byte[] ZipUpdateLogBytes
    {
        get
        {
            LoadZipUpdateLogData();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Same record walk again, with progress tag 88, data tag 127 and chunks of at most 125 bytes.
    /// </summary>
    public void PatchFilesBackupForLauncherSelfUpdatingShortestPath(Action<byte[]> writingDataAction, Action<long, long> progress)
    {
        var maxPosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

        EnsureFilesBackupDataLoaded();

        while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != maxPosition)
        {
            var cbyte = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
            WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log("Cannot process the SAFE MODE backup. A file [", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, maxPosition);
            switch (cbyte)
            {
                case 88:
                    var progressDivider = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    var progressValue = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    progress(progressDivider, progressValue);
                    break;

                case 127:
                    var fileSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    // This starts at 0 as in the new-patch loop. For a fileSize of 300, the bytes
                    // read are 125, 125 and 50.
                    long progressFile = 0;
                    while (progressFile < fileSize)
                    {
                        var bytesToWrite = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int) Math.Min(fileSize - progressFile, 125L));
                        if (bytesToWrite.Length == 0) throw new EndOfStreamException();
                        progressFile += bytesToWrite.Length;

                        writingDataAction(bytesToWrite);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Runs the backup loader, which does not rewind, before returning the shared log bytes.
    /// </summary>
    public byte[] FilesBackupLogBytes
    {
        get
        {
            LoadFilesBackupLogData();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Goes through EnsureLauncherLogLoaded to the local-log loader, which rewinds to the start
    /// before parsing.
    /// </summary>
    public byte[] LauncherLogBytes
    {
        get
        {
            EnsureLauncherLogLoaded();
            return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
        }
    }

    /// <summary>
    /// Parses the header with flag 0x00 but without a rewind, so its result depends on the reader's
    /// current position.
    /// </summary>
    void LoadFilesBackupLogData()
    {
        if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
        {
            return;
        }

        // This seeks relative to Current, so the header is found only if the stream sits at it
        // when the call is made.
        WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0L, SeekOrigin.Current);
        if (!ByteArrayUtils.Matches(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SET_URL_LFD.Length), PatchingConventions.KEYWORD_SET_URL_LFD))
        {
            throw new LauncherException("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs");
        }

        if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0x00)
        {
            throw new LauncherException("Fixed file attributes: {0}");
        }

        var launcherLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
        WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = LauncherSnapshotSerializer.Instance.Deserialize(launcherLogSignature);

        var logSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
        VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(logSize);

        var beLogSignature = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchingConventions.KEYWORD_SIGNATURE_LFD.Length);
        if (!ByteArrayUtils.SequenceMatches(PatchingConventions.KEYWORD_SIGNATURE_LFD, beLogSignature))
        {
            throw new LauncherException("/Users/devuser/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs");
        }
        VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
    }

    /// <summary>
    /// One reader is shared by every loader and patch loop, and its position carries over from one
    /// call to the next, which is why the header must be read before the records.
    /// </summary>
    private BinaryReader WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV;

    /// <summary>
    /// Each patch loop iteration passes this a label, the current position and the total length.
    /// </summary>
    private IProgressReporter WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW;

    /// <summary>
    /// Last snapshot deserialized by a loader, returned by CurrentSnapshot.
    /// </summary>
    private LauncherSnapshot WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;

    /// <summary>
    /// Log block bytes from the header, returned by all three byte-array properties.
    /// </summary>
    private byte[] VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;

    /// <summary>
    /// Loaded flag checked first by every loader and set at the end of a successful parse.
    /// </summary>
    private bool VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW;

    /// <summary>
    /// Each Ensure helper forwards to one loader; the snapshot and launcher-log helpers both use
    /// the rewinding local-log loader.
    /// </summary>
    private void EnsureNewPatchDataLoaded()
    {
        IfNewPatchNeedsToBeReadThenReadIt();
    }

    private void EnsureZipUpdateDataLoaded()
    {
        LoadZipUpdateLogData();
    }

    private void EnsureFilesBackupDataLoaded()
    {
        LoadFilesBackupLogData();
    }

    private void EnsureLauncherLogLoaded()
    {
        LoadLocalLogData();
    }

    private void EnsureSnapshotLoaded()
    {
        LoadLocalLogData();
    }
}
