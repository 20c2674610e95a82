/*
 * Reads a binary header from a stream once, then hands the rest of the stream to callers as a
 * sequence of commands. The header parse checks a leading tag and a type byte, resolves a file
 * name into a ContextEntry, reads a length-prefixed hash and validates a trailing fixed block, and
 * a shared flag prevents it from running twice. Every public ContextEntry property returns the
 * same entry field, and every byte[] hash property returns the same hash field, after triggering
 * that parse through a wrapper. The four Execute methods share one loop shape and differ only in
 * their command ids and chunk sizes.
 */
using System;
using System.IO;

namespace CalviTor.Patch.Launcher.Core
{
    internal sealed partial class UpdatingContext : IUpdatingContext
    {
        /// <summary>
        /// Parses and caches the header, and every public property and Execute method reaches it
        /// through a wrapper. The flag is set only after every check passes, so a failed parse
        /// leaves it false, and a later call parses again from wherever the reader stopped.
        /// </summary>
        private void EnsureLauncherLogSnapshotHashPresence()
        {
            // Once parsed, this returns without moving the reader, so an Execute call made after a
            // property access continues from just past the header.
            if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
            {
                return;
            }

            // Relative seek: this reads from wherever the reader currently is, so the caller must
            // leave the stream at the header's start.
            WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Current);

            // The stream must begin with the bytes of PatchConstants.HeaderHash; any other prefix
            // stops the parse before anything is cached.
            if (!SecurityUtilities.CompareBytesArray(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.HeaderHash.Length), PatchConstants.HeaderHash))
            {
                throw new PatchingException("Update");
            }

            // This parser accepts only type byte 1, while the Download and Delete variants below
            // demand 0.
            if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
            {
                throw new PatchingException("To");
            }

            var fileName = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
            // The resolved entry goes into the single field that every ContextEntry property
            // returns, whichever property triggered the parse.
            WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = EntryResolver.Default.Resolve(fileName);

            // The hash is length-prefixed: an Int32 count, then that many bytes, kept in the field
            // every byte[] hash property returns.
            var hashSize  = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
            VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(hashSize);
            // A block as long as PatchConstants.EmptyHash follows; it is read only to be compared
            // with that constant and is not kept.
            var snapshotLauncherLog = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.EmptyHash.Length);

            if (!SecurityUtilities.AreBytesEqual(PatchConstants.EmptyHash, snapshotLauncherLog))
            {
                throw new PatchingException("macOS Updater: Failed to download .app bundle zip from ");
            }

            // Set last, so the cached entry and hash are served only when the whole header was
            // valid.
            VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
        }

        /// <summary>
        /// Like every entry property here, reading this on first use moves the reader past the
        /// header as a side effect.
        /// </summary>
        public ContextEntry SnapshotEntry
        {
            get
            {
                EnsureSnapshotEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        public ContextEntry LauncherEntry
        {
            get
            {
                EnsureLauncherEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        /// <summary>
        /// Absolute seek to offset 0, so this reads the same header bytes no matter where the
        /// reader was left.
        /// </summary>
        private void EnsureLauncherLogSnapshotDownload()
        {
            // Shares the parsed flag with the other header parsers, so it does nothing once any of
            // them has succeeded, and vice versa.
            if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
            {
                return;
            }
            
            WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Begin);

            if (!SecurityUtilities.CompareHashes(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.HeaderHash.Length), PatchConstants.HeaderHash))
            {
                throw new PatchingException("/Users/builder/Projects/SampleRide/SampleRide2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs");
            }

            // Unlike EnsureLauncherLogSnapshotHashPresence, this variant requires type byte 0.
            if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0)
            {
                throw new PatchingException("The response from {0} has an unexpected size. Expected: {1} - Actual: {2}");
            }

            var fileName = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
            WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = EntryResolver.Default.Resolve(fileName);

            var bytesCount  = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
            // The Int32 prefix sets how many bytes are taken into the shared hash field.
            VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(bytesCount);
            var snapshotLauncherLog = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.EmptyHash.Length);

            if (!SecurityUtilities.MatchBytes(PatchConstants.EmptyHash, snapshotLauncherLog))
            {
                throw new PatchingException("start \"\" \"");
            }

            VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
        }

        /// <summary>
        /// Parses the header if needed, then reads commands until the reader reaches the length
        /// captured first. Command 24 carries two Int64 values passed unchanged to
        /// progressFunction; command 22 carries an Int64 byte count followed by that many bytes,
        /// handed to dataAppendFunction in chunks of at most 87 bytes.
        /// </summary>
        public void ExecuteLauncherLogSnapshotHashPresence(Action<byte[]> dataAppendFunction, Action<long, long> progressFunction)
        {
            // The loop stops only when the position equals this length exactly. If an earlier
            // Execute call already consumed the stream, the two are equal and no command runs.
            var instructionStreamLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

            EnsureLauncherLogSnapshotHashPresence();

            while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != instructionStreamLength)
            {
                // Any id other than 24 or 22 falls through both branches, so it consumes only its
                // own byte and the next byte is read as a new command.
                var commandId = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();

                // Called for every command, skipped ids included, with the position just after the
                // command byte.
                WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log("0B/0B", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, instructionStreamLength);

                if (commandId == 24)
                {
                    var bundlePosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    var length         = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    // Both values come straight from the stream with no range check.
                    progressFunction(bundlePosition, length);
                }
                else if (commandId == 22)
                {
                    var bundleLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    long addedBytes = 0;
                    // A zero or negative length skips the loop. For example, a length of 200
                    // arrives as chunks of 87, 87 and 26.
                    while (addedBytes < bundleLength)
                    {
                        // The int cast cannot overflow because Math.Min caps the value at 87.
                        var readBytes = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(bundleLength - addedBytes, 87L));
                        // An empty read means the stream ended inside the block. Without this
                        // throw, addedBytes would never grow and the loop would spin forever.
                        if (readBytes.Length == 0) throw new EndOfStreamException();
                        addedBytes += readBytes.Length;
                        dataAppendFunction(readBytes);
                    }
                }
            }
        }

        private void EnsureLauncherLogSnapshotDelete()
        {
            if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
            {
                return;
            }
            
            // A relative seek of zero leaves the position unchanged, so this parser needs the
            // reader already at the header's start.
            WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Current);

            if (!SecurityUtilities.AreBytesEqual(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.HeaderHash.Length), PatchConstants.HeaderHash))
            {
                throw new PatchingException("Unable to set executing privileges on {FilePath}.");
            }

            // Type byte 0, as in EnsureLauncherLogSnapshotDownload, so a stream accepted here
            // fails the type check in EnsureLauncherLogSnapshotHashPresence.
            if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 0)
            {
                throw new PatchingException("Unable to read launcher log snapshot: ");
            }

            string fileName = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
            WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = EntryResolver.Default.Resolve(fileName);

            var hashSize = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
            VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(hashSize);
            byte[] snapshotLauncherLog = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.EmptyHash.Length);

            if (!SecurityUtilities.VerifyBytes(PatchConstants.EmptyHash, snapshotLauncherLog))
            {
                throw new PatchingException("RelativePath");
            }

            VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
        }

        /// <summary>
        /// Every byte[] hash property returns this same array after the shared parse, so callers
        /// that modify it see the change through all of them.
        /// </summary>
        public byte[] SnapshotHash
        {
            get
            {
                EnsureSnapshotHash();
                return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
            }
        }

        public ContextEntry DeltaEntry
        {
            get
            {
                EnsureDeltaEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        public byte[] DeltaHash
        {
            get
            {
                EnsureDeltaHash();
                return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
            }
        }

        /// <summary>
        /// Same header layout as the other parsers: the tag, type byte 1, the file name, a
        /// length-prefixed hash, then a fixed EmptyHash-sized block.
        /// </summary>
        private void EnsureProcessorHeader()
        {
            if (VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW)
            {
                return;
            }

            // Rewinds to offset 0 even if the reader has moved, so a later Execute loop would
            // start right after the header it reads.
            WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Seek(0, SeekOrigin.Begin);

            if (!SecurityUtilities.MatchBytes(WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.HeaderHash.Length), PatchConstants.HeaderHash))
            {
                throw new PatchingException("Cleaning up old files for ");
            }

            if (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte() != 1)
            {
                throw new PatchingException("");
            }

            var fileName = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadString();
            WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW = EntryResolver.Default.Resolve(fileName);

            var hashSize  = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt32();
            VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(hashSize);

            // Named as a target hash, but like the other parsers it is only checked against
            // EmptyHash and then discarded.
            var targetFileHash = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes(PatchConstants.EmptyHash.Length);

            if (!SecurityUtilities.MatchBytes(PatchConstants.EmptyHash, targetFileHash))
            {
                throw new PatchingException("Processor: ");
            }

            VWVVVWWVWWVVVWWVWVWWWVWWWVVVWWVWWWVWWWVVVVWVWWW = true;
        }

        public ContextEntry BundleEntry
        {
            get
            {
                EnsureBundleEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        public ContextEntry DownloadEntry
        {
            get
            {
                EnsureDownloadEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        public byte[] DownloadHash
        {
            get
            {
                EnsureDownloadHash();
                return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
            }
        }

        /// <summary>
        /// Uses the same loop as ExecuteLauncherLogSnapshotHashPresence with its own ids: 163 is a
        /// progress report and 76 a data block sent in chunks of at most 78 bytes.
        /// </summary>
        public void ExecuteModification(Action<byte[]> dataAppendFunction, Action<long, long> progressFunction)
        {
            var updatingStreamLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

            // EnsureProcessing is only a wrapper for the shared header parse.
            EnsureProcessing();

            while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != updatingStreamLength)
            {
                var commandId = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
                
                WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log("Updating process failed!", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, updatingStreamLength);
                
                // unchecked((byte)(-93)) wraps to 163, which is the byte value actually compared.
                if (commandId == unchecked((byte)(-93)))
                {
                    var bundlePosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    var length         = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    progressFunction(bundlePosition, length);
                }
                else if (commandId == 76)
                {
                    var bundleLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    long addedBytes = 0;
                    while (addedBytes < bundleLength)
                    {
                        // Example: a 160-byte block arrives as chunks of 78, 78 and 4.
                        var readBytes = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(bundleLength - addedBytes, 78L));
                        if (readBytes.Length == 0) throw new EndOfStreamException();
                        addedBytes += readBytes.Length;
                        dataAppendFunction(readBytes);
                    }
                }
            }
        }

        public ContextEntry UpdateEntry
        {
            get
            {
                EnsureUpdateEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        /// <summary>
        /// Uses the same loop with progress id 96, data id 128 and chunks of up to 4,194,304 bytes.
        /// For example, a 10,000,000-byte block arrives as 4,194,304 + 4,194,304 + 1,611,392.
        /// </summary>
        public void ExecuteDelta(Action<byte[]> dataAppendFunction, Action<long, long> progressFunction)
        {
            var updatingStreamLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

            // EnsureLauncherLogSnapshot is only a wrapper for the shared header parse.
            EnsureLauncherLogSnapshot();

            while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != updatingStreamLength)
            {
                var commandId = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
                
                WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log("Applying delta", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, updatingStreamLength);
                
                if (commandId == 96)
                {
                    long bundlePosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    long length         = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    progressFunction(bundlePosition, length);
                }
                else if (commandId == 128)
                {
                    var bundleLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    long addedBytes = 0;
                    while (addedBytes < bundleLength)
                    {
                        var readBytes = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(bundleLength - addedBytes, 4194304L));
                        if (readBytes.Length == 0) throw new EndOfStreamException();
                        // Advancing by the bytes actually read means a short read at end of stream
                        // is counted correctly; an empty read means the delta is cut short.
                        addedBytes += readBytes.Length;
                        dataAppendFunction(readBytes);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same loop with progress id 121, data id 126 and chunks of at most 130 bytes.
        /// For example, a 300-byte block arrives as 130, 130 and 40.
        /// </summary>
        public void ExecuteBundleUpdate(Action<byte[]> dataAppendFunction, Action<long, long> progressFunction)
        {
            var updatingStreamLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Length;

            EnsureBundleUpdate();

            while (WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position != updatingStreamLength)
            {
                byte commandId = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadByte();
                
                WWWVWWWVWWVVVWWVVVVWVVWVVWWWVVWVWWWVWVVVVVVWVWW.Log("HandleBundleUpdate", WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.BaseStream.Position, updatingStreamLength);

                // 121 and 126 are tested in order; any other byte is skipped after logging, like
                // in the sibling loops.
                if (commandId == 121)
                {
                    var bundlePosition = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    var length         = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();

                    progressFunction(bundlePosition, length);
                }
                else if (commandId == 126)
                {
                    var bundleLength = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadInt64();
                    long addedBytes = 0;
                    while (addedBytes < bundleLength)
                    {
                        var readBytes = WVWVVWVVVVVWVWWWVWVVVWWWWWVVVWVWVWWWVWVWWVVWVWV.ReadBytes((int)Math.Min(bundleLength - addedBytes, 130L));
                        if (readBytes.Length == 0) throw new EndOfStreamException();
                        addedBytes += readBytes.Length;
                        // Each chunk is handed over as soon as it is read, so the callback sees a
                        // block piecewise and never as one array.
                        dataAppendFunction(readBytes);
                    }
                }
            }
        }

        public ContextEntry DeletionEntry
        {
            get
            {
                EnsureDeletionEntry();
                return WWVVWWWWWVVWVWVVVVWWWWWWWWWVWVVWWWWVWVVWVVWWVVW;
            }
        }

        /// <summary>
        /// Returns the same array as SnapshotHash, DeltaHash and DownloadHash.
        /// </summary>
        public byte[] LauncherLogSnapshotHash
        {
            get
            {
                EnsureLauncherLogSnapshot();
                return VWWWWVVWWWVVWWVWVWWVWVVVWWWVVVVWVWWVVVWVWWVVVVV;
            }
        }

        /// <summary>
        /// Each wrapper below delegates to the single header parse. The order in which properties
        /// and Execute methods are first used decides only when the header is read, not which bytes
        /// are expected.
        /// </summary>
        private void EnsureBundleEntry()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureBundleUpdate()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureDeletionEntry()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureDeltaEntry()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureDeltaHash()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureDownloadEntry()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureDownloadHash()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureLauncherEntry()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureLauncherLogSnapshot()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureProcessing()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureSnapshotEntry()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureSnapshotHash()
        {
            EnsureLauncherLogSnapshotHashPresence();
        }

        private void EnsureUpdateEntry()
        {
            // Kept as a separate method like its siblings, so a property's precondition can be
            // changed without touching the others.
            EnsureLauncherLogSnapshotHashPresence();
        }
    }
}
