/*
 * Parses a bundle file through a BinaryReader. The file starts with a header (signature, one
 * version byte, a name string parsed into BundleInfo, length-prefixed metadata, then a footer),
 * followed by records that each begin with a one-byte kind. Header parsing is lazy and cached
 * through _isHeaderRead, and every property and record method except HeaderBytes reaches it via
 * ReadHeader, which rewinds to the start on first use. The record methods loop until the position
 * equals the stream length, report progress after each kind byte, and hand decoded values to
 * caller callbacks. Once the header is cached, later calls do not rewind and resume from the
 * stream's current position.
 */
using System;
using System.IO;

namespace CalviTor.Patch.Core.IO
{
    internal sealed partial class BundleReader : IBundleReader
    {
        /// <summary>
        /// Wraps the constructor's stream. Every length and position check in the loops reads its
        /// BaseStream, so the stream must support Length, Position and Seek.
        /// </summary>
        private readonly BinaryReader      _reader;
        private readonly IProgressReporter _progressReporter;
        /// <summary>
        /// Set during a header read. _bundleInfo is assigned before the metadata and footer are
        /// checked, so a header that fails later can leave it set while _isHeaderRead stays false.
        /// </summary>
        private byte[]                     _metadata;
        private BundleInfo                 _bundleInfo;
        /// <summary>
        /// Set only after the footer matches. All three header readers share it, so whichever
        /// finishes first makes the others return at once without touching the stream.
        /// </summary>
        private bool                       _isHeaderRead;

        public BundleReader(Stream fileStream, IProgressReporter progressReporter)
        {
            _reader           = new BinaryReader(fileStream);
            // A null reporter is swapped for NullProgressReporter, so the loops can call Report
            // without null checks.
            _progressReporter = progressReporter ?? new NullProgressReporter();
        }

        public byte[] Metadata
        {
            get
            {
                EnsureHeader();
                return _metadata;
            }
        }

        public BundleInfo Info
        {
            get
            {
                EnsureInfo();
                return _bundleInfo;
            }
        }

        public byte[] HeaderData
        {
            get
            {
                LoadHeader();
                return _metadata;
            }
        }

        public byte[] MetadataBytes
        {
            get
            {
                PrepareHeader();
                return _metadata;
            }
        }

        public byte[] RawMetadata
        {
            get
            {
                ReadHeader();
                return _metadata;
            }
        }

        public BundleInfo BundleInfo
        {
            get
            {
                LoadInfo();
                return _bundleInfo;
            }
        }

        public byte[] ManifestData
        {
            get
            {
                LoadHeader();
                return _metadata;
            }
        }

        /// <summary>
        /// Unlike the other properties, this one parses the header at the current stream position
        /// rather than at offset 0, and it requires version byte 0.
        /// </summary>
        public byte[] HeaderBytes
        {
            get
            {
                ReadHeaderAtCurrent();
                return _metadata;
            }
        }

        /// <summary>
        /// Record layout: kind 5 is followed by two Int64 values passed to onAssetRead, and any
        /// other kind consumes only its one byte. For example, bytes 05 plus 16 payload bytes
        /// advance the position by 17.
        /// </summary>
        public void ReadContent(Action<byte[]> onChunkRead, Action<long, long> onAssetRead)
        {
            long length = _reader.BaseStream.Length;
            ReadHeader();

            // The loop exits only on exact equality with Length. A record cut short makes
            // ReadInt64 throw EndOfStreamException rather than ending the loop.
            while (_reader.BaseStream.Position != length)
            {
                byte kind = _reader.ReadByte();
                // Progress is reported after the kind byte is read, so the position already counts
                // that byte.
                _progressReporter.Report("UpdateRestartNeeded", _reader.BaseStream.Position, length);

                if (kind == 5)
                {
                    long first  = _reader.ReadInt64();
                    long second = _reader.ReadInt64();
                    onAssetRead(first, second);
                }
            }
        }

        /// <summary>
        /// Same record layout as ReadContent, except the asset kind here is 59.
        /// </summary>
        public void ReadAssets(Action<byte[]> onChunkRead, Action<long, long> onAssetRead)
        {
            long length = _reader.BaseStream.Length;
            ReadHeader();

            while (_reader.BaseStream.Position != length)
            {
                byte kind = _reader.ReadByte();
                _progressReporter.Report("To", _reader.BaseStream.Position, length);

                if (kind == 59)
                {
                    long first  = _reader.ReadInt64();
                    long second = _reader.ReadInt64();
                    onAssetRead(first, second);
                }
            }
        }

        /// <summary>
        /// Consumes one byte per iteration and only reports progress; neither callback is invoked.
        /// With N bytes after the header, Report runs N times.
        /// </summary>
        public void ReadChunks(Action<byte[]> onChunkRead, Action<long, long> onAssetRead)
        {
            long length = _reader.BaseStream.Length;
            ReadPreamble();

            while (_reader.BaseStream.Position != length)
            {
                _reader.ReadByte();
                _progressReporter.Report("\" with administrator privileges'          \n            exit_code=$?\n\n            if [ $exit_code -ne 0 ]; then\n                log \"ERROR: osascript failed with exit code $exit_code. Attempting to restore old application.\"\n                # Restore the old application if the update failed\n                rm -rf \"$OLD_APP_PATH\"\n                if ! mv \"$TRASHED_APP\" \"$OLD_APP_PATH\"; then\n                    log \"CRITICAL ERROR: Failed to restore old application. App is located at ${TRASHED_APP}\"\n                fi\n                exit 1\n            fi\n\n            log \"New application moved successfully. Relaunching...\"\n            EXECUTABLE_PATH=\"$OLD_APP_PATH/Contents/MacOS/$EXE_NAME\"\n            # Set the execute permission on the binary.\n            chmod +x \"$EXECUTABLE_PATH\"\n            log \"Execute privileges set on $EXECUTABLE_PATH\"\n            open \"$OLD_APP_PATH\"\n\n            # Clean up temporary directory on success\n            log \"Update successful. Cleaning up temporary directory.\"\n            rm -rf '", _reader.BaseStream.Position, length);
            }
        }

        /// <summary>
        /// A kind-135 record is an Int64 total followed by that many payload bytes, handed to
        /// onChunkRead in pieces of at most 187. For example, a total of 400 yields chunks of 187,
        /// 187 and 26.
        /// </summary>
        public void ReadData(Action<byte[]> onChunkRead, Action<long, long> onAssetRead)
        {
            long length = _reader.BaseStream.Length;
            ReadPreamble();

            while (_reader.BaseStream.Position != length)
            {
                byte kind = _reader.ReadByte();
                _progressReporter.Report("UpdateRestartNeeded", _reader.BaseStream.Position, length);

                if (kind == 135)
                {
                    long total = _reader.ReadInt64();
                    long read  = 0L;
                    while (read < total)
                    {
                        // Math.Min caps the count at 187, so the int cast cannot lose digits even
                        // when total is large.
                        byte[] chunk = _reader.ReadBytes((int)Math.Min(total - read, 187L));
                        // ReadBytes returns an empty array at end of stream. Throwing here stops
                        // the inner loop from spinning forever when the declared total exceeds the
                        // bytes left.
                        if (chunk.Length == 0) throw new EndOfStreamException();
                        read += chunk.Length;
                        onChunkRead(chunk);
                    }
                }
            }
        }

        /// <summary>
        /// Expects version byte 1. Seeking to 0 makes the parse independent of any earlier reads on
        /// the stream.
        /// </summary>
        private void ReadHeader()
        {
            if (_isHeaderRead)
            {
                return;
            }

            _reader.BaseStream.Seek(0L, SeekOrigin.Begin);

            if (!ByteArrayComparer.AreEqual(_reader.ReadBytes(BundleConstants.Signature.Length), BundleConstants.Signature))
            {
                throw new BundleException("sender=");
            }

            if (_reader.ReadByte() != 1)
            {
                throw new BundleException("Disk full");
            }

            // BinaryReader.ReadString reads a 7-bit-encoded length prefix followed by UTF-8 bytes.
            string name = _reader.ReadString();
            _bundleInfo = BundleInfoParser.Default.Parse(name);

            // The metadata length is validated against the bytes remaining before anything is
            // allocated.
            int metadataLength = ReadMetadataLength();
            _metadata = _reader.ReadBytes(metadataLength);

            // If the stream ends early, ReadBytes returns fewer bytes than the footer length, and
            // the comparison then rejects them.
            byte[] footer = _reader.ReadBytes(BundleConstants.Footer.Length);
            if (!ByteArrayComparer.IsMatch(BundleConstants.Footer, footer))
            {
                throw new BundleException("File {0}/{1}");
            }

            _isHeaderRead = true;
        }

        /// <summary>
        /// Same layout as ReadHeader but requires version byte 0 and uses the Matches/SameAs
        /// comparers.
        /// </summary>
        private void ReadHeaderFromStart()
        {
            if (_isHeaderRead)
            {
                return;
            }

            _reader.BaseStream.Seek(0L, SeekOrigin.Begin);

            if (!ByteArrayComparer.Matches(_reader.ReadBytes(BundleConstants.Signature.Length), BundleConstants.Signature))
            {
                throw new BundleException("Download");
            }

            if (_reader.ReadByte() != 0)
            {
                throw new BundleException("/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs");
            }

            string name = _reader.ReadString();
            _bundleInfo = BundleInfoParser.Default.Parse(name);

            int metadataLength = ReadMetadataLength();
            _metadata = _reader.ReadBytes(metadataLength);

            byte[] footer = _reader.ReadBytes(BundleConstants.Footer.Length);
            if (!ByteArrayComparer.SameAs(BundleConstants.Footer, footer))
            {
                throw new BundleException("/Users/galsadex/Projects/GalsaRixVirtual/BravoZo2/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs");
            }

            _isHeaderRead = true;
        }

        private void ReadHeaderAtCurrent()
        {
            if (_isHeaderRead)
            {
                return;
            }

            // Seeking by 0 from Current leaves the position unchanged, so the signature must start
            // exactly where the stream already is.
            _reader.BaseStream.Seek(0L, SeekOrigin.Current);

            if (!ByteArrayComparer.SameAs(_reader.ReadBytes(BundleConstants.Signature.Length), BundleConstants.Signature))
            {
                throw new BundleException("To");
            }

            if (_reader.ReadByte() != 0)
            {
                throw new BundleException("HandleBundleUpdate");
            }

            string name = _reader.ReadString();
            _bundleInfo = BundleInfoParser.Default.Parse(name);

            int metadataLength = ReadMetadataLength();
            _metadata = _reader.ReadBytes(metadataLength);

            byte[] footer = _reader.ReadBytes(BundleConstants.Footer.Length);
            if (!ByteArrayComparer.EqualBytes(BundleConstants.Footer, footer))
            {
                throw new BundleException("Fixed metadata for {0}");
            }

            _isHeaderRead = true;
        }

        /// <summary>
        /// Example: Length 100 and Position 40 after the Int32 leave 60 remaining, so 60 is
        /// accepted while 61 or -1 throws.
        /// </summary>
        private int ReadMetadataLength()
        {
            int metadataLength = _reader.ReadInt32();
            long remaining     = _reader.BaseStream.Length - _reader.BaseStream.Position;
            if (metadataLength < 0 || metadataLength > remaining)
            {
                throw new BundleException("Invalid metadata length.");
            }

            return metadataLength;
        }

        /// <summary>
        /// These one-line wrappers, through ReadPreamble, add nothing and simply delegate to the
        /// cached ReadHeader.
        /// </summary>
        private void EnsureHeader()
        {
            ReadHeader();
        }

        private void EnsureInfo()
        {
            ReadHeader();
        }

        private void LoadHeader()
        {
            ReadHeader();
        }

        private void PrepareHeader()
        {
            ReadHeader();
        }

        private void LoadInfo()
        {
            ReadHeader();
        }

        private void ReadPreamble()
        {
            ReadHeader();
        }
    }
}
