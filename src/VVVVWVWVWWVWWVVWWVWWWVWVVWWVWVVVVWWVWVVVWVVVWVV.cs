/*
 * Serializes records into the output stream handed to the constructor, through one shared writer
 * field that every method writes to. Each record opens with a marker and then its fields in a
 * fixed order, which a reader has to follow exactly. Entry records put a 0 or 1 byte between two
 * constants, then a field of the entry, then an int length and that many bytes. Slice records
 * write a tag byte and a long length, then copy that many bytes from a seekable source stream
 * starting at a given offset. Item records write a tag byte followed by two fields of the item.
 */
using System.IO;
using System;

internal sealed partial class VVVVWVWVWWVWWVVWWVWWWVWVVWWVWVVVVWWVWVVVWVVVWVV : VVWWVVVWWVWWVVVWWVWVWVVVVVWVVVVVVWVWVVVVWVVWVWV
{
	/// <summary>
	/// Writes an entry record in this order: the leading constant, the tag byte 0, the entry's
	/// field, data.Length, the data bytes and the trailing constant. The length goes before the
	/// bytes so a reader knows how many to take. A null data throws at data.Length after the first
	/// three fields are already written.
	/// </summary>
	public void WWWVVWWWWVVVWVVWVWWVVWVWWVWWVWWVWVVWWVWWWWWVWVV(WWWWWVVVWWVVVWVVVWWWVWWWWWWWVVVWVWVWVVVWWVVVWWW entry, byte[] data)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)0);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (entry.VWWWWWVVVWWWVWVWVVWVWVWVWVWWVWWVVVVVWVVWVWVWWWV);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (data.Length);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (data);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV);
	}
	/// <summary>
	/// Same layout as the tag-0 entry record except that the byte after the leading constant is 1,
	/// which is the only thing telling the two forms apart in the output.
	/// </summary>
	public void VWWVVWVVVVWWVWVWWVVWWVVWVVVVWVVVWWWVWWVWVWWWWVW(WWWWWVVVWWVVVWVVVWWWVWWWWWWWVVVWVWVWVVVWWVVVWWW entry, byte[] data)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)1);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (entry.VWWWWWVVVWWWVWVWVVWVWVWVWVWWVWWVVVVVWVVWVWVWWWV);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (data.Length);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (data);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV);
	}
	/// <summary>
	/// Writes a slice record: the tag byte, the long length, then the bytes from offset to offset +
	/// length in the source. The unchecked cast wraps -196 modulo 256, so the tag byte is 60.
	/// </summary>
	public void WWVWWVWWWWWVWVVWVWWVVWWWVVVVWWVVWWVWWVVWWVWVVWV(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (unchecked((byte)(-196)));
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		// The source position is read before the Seek, so the finally block can put the caller's
		// stream back where it was; this needs a stream that supports Position and Seek.
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			// The buffer is as large as the slice but capped at 54 bytes. A length of 0 gives an
			// empty buffer, the first Read asks for 0 bytes and returns 0, so only the tag and
			// length are written.
			byte[] buffer = new byte[Math.Min ((int)length, 54)];
			int read;
			long copied = 0;
			// Each Read asks for the smaller of the bytes still owed and the buffer size. With
			// length 130 the reads ask for 54, 54 and 22 bytes, and then 0, which ends the loop. A
			// Read that returns 0 early, at end of stream, also ends it.
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			// Runs even when Seek or Read throws, so the source never keeps the offset position
			// after this call.
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	/// <summary>
	/// Slice record with tag -49, which wraps to 207, and a buffer capped at 169 bytes. Otherwise
	/// it copies and restores the source position the same way as the other slice writers.
	/// </summary>
	public void WVWWVWVWWVVWVVWWVWVWWVVWVWWVWVWVVWVWWWWWWWWVVWV(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (unchecked((byte)(-49)));
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 169)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	/// <summary>
	/// Slice record whose tag wraps from -181 to 75, with reads of at most 191 bytes.
	/// </summary>
	public void WVWWWWVVVVWVVWWVWWWWWVWWWWWWVVWVVVVWVVVWVWVWVWW(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (unchecked((byte)(-181)));
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 191)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	/// <summary>
	/// Slice record with tag 0x80. Its buffer cap of 0x100000 (1,048,576 bytes) lets large slices
	/// go out in far fewer reads than the small caps used elsewhere.
	/// </summary>
	public void WVVVVWWVWVWWVVVVWWVWWWVVVVWVWWWVWWVVVWWWWWVVVWW(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x80));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 0x100000)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);

		}
		
	}


	
	/// <summary>
	/// Slice record with tag 0x73 and reads of at most 174 bytes.
	/// </summary>
	public void WWVVVVVWVWWWWVWVWWVWWWVVWWVVWWWWWWWVVVVVVWWWWWV(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x73));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 174)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}

	
	public void WVWVVVVWWVVVWVWVWVVWWWWWWVWWWWWWWVVVVWVVWVVVVWW()
	{
	}
	
	
	/// <summary>
	/// Slice record with tag 0x58 and reads of at most 132 bytes.
	/// </summary>
	public void VVWVWVVVWWWVVWVWVVWVVWWWVWVVVWWVWVWVWVWVVVVVWWV(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x58));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 132)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	
	
	/// <summary>
	/// Item record: tag 0x0F, then the item's two fields in a fixed order. Swapping the two writes
	/// would change the byte layout a reader expects.
	/// </summary>
	public void WVWWWVVWWWVWWWVWVWWVWWWWWWWWWWVWWVVVVWVWWVWVWWV(VVVWWWVVWWVWVWVWWWWWWWWVVVWVVVVWWVVWWWWVVWWWVVW item)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x0F));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (item.VWWWVVWVVVWVWVVVWWVWWWVWWVWVWVWWVWVVVVWWVVVWVWV);
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (item.WWWWWVWVVVWWWVVWVVWWWWVVVWWVWWVVWWWWVVWWWVVVWVW);
	}
	
	
	/// <summary>
	/// Slice record whose tag wraps from -95 to 161, with a 143-byte read cap.
	/// </summary>
	public void VWVWVVWWWVVWWWVWWWWWWVVVWVVWWVWVVWVWWVWVWVVWWVV(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (unchecked((byte)(-95)));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 143)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	
	
	/// <summary>
	/// Slice record with tag 0x8B and a 10-byte cap. For example, length 25 is copied as reads of
	/// 10, 10 and 5 bytes.
	/// </summary>
	public void VWVWWWWWWWWWWVVWVVVVVWVWVVVVVWWVVVWWWWVVWVWVWWV(Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x8B));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 10)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	
	
	/// <summary>
	/// Writes exactly the same layout as the first tag-0 entry method: constant, 0, entry field,
	/// length, bytes, constant.
	/// </summary>
	public void VWVWWVVVWWVVWWVVWWWWWWWVVWWVVVWVWWVWWVWVVWVWVVV(WWWWWVVVWWVVVWVVVWWWVWWWWWWWVVVWVWVWVVVWWVVVWWW entry, byte[] data)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.VWVWVVVVVVVVVWVVVWVWVWVVVWWVWWWWVVVWWVWWWWWWWWW);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)0);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (entry.VWWWWWVVVWWWVWVWVVWVWVWVWVWWVWWVVVVVWVVWVWVWWWV);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (data.Length);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (data);
VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (VVVWWVWWVVVWVVVVWVVVVWWWWWWVWWVVWVWWVVVVWWVWVVV.WWWVVWVVWWVWVWWWVWWWWWWVVWWWWVWWWVWWVVWWVWWVVVV);
	}
	
	
	public void VVVVVVVVVVVVWWVWVVVVVVWVWWWVVWWVWWVWVVVWWWWWWVW()
	{
	}
	
	
	
	/// <summary>
	/// Item record with tag 0xDF, followed by the same two item fields in the same order as the
	/// 0x0F form.
	/// </summary>
	public void WWVWVWWWWWWVVWVVWWWVWWWWWVVWVWVWVWVWWWVWVVVWVVW(VVVWWWVVWWVWVWVWWWWWWWWVVVWVVVVWWVVWWWWVVWWWVVW item)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0xDF));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (item.VWWWVVWVVVWVWVVVWWVWWWVWWVWVWVWWVWVVVVWWVVVWVWV);
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (item.WWWWWVWVVVWWWVVWVVWWWWVVVWWVWWVVWWWWVVWWWVVVWVW);
	}
	
	
	/// <summary>
	/// Item record with tag 0x38. Only the tag distinguishes it from the other item records.
	/// </summary>
	public void WWVWWVVWVVWWWWVVWVWWWWWVVWWWVWVWVWVVVVWVVVVVWWV(VVVWWWVVWWVWVWVWWWWWWWWVVVWVVVVWWVVWWWWVVWWWVVW item)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x38));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (item.VWWWVVWVVVWVWVVVWWVWWWVWWVWVWVWWVWVVVVWWVVVWVWV);
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (item.WWWWWVWVVVWWWVVWVVWWWWVVVWWVWWVVWWWWVVWWWVVVWVW);
	}
	
	
	public void VWVVVWWWWWWVWWVVWWWWWWVVWVWVVVVWVWWWVWVVWWWVWVW()
	{
	}
	
	
	
	/// <summary>
	/// Slice record with tag 0x21 and reads of at most 106 bytes, restoring the source position
	/// afterwards.
	/// </summary>
	public void VVWWWWVWVWWVWVWVWWWVWVVVVWVVWVWVWVVVWVVVVVVWVVV(System.IO.Stream source, long offset, long length)
	{
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  ((byte)(0x21));
		
		VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (length);
		
		long savedPosition = source.Position;
		try
		{
			source.Seek (offset, SeekOrigin.Begin);
			
			byte[] buffer = new byte[Math.Min ((int)length, 106)];
			int read;
			long copied = 0;
			while ((read = source.Read(buffer, 0, (int)Math.Min (length - copied, (long)buffer.Length))) > 0)
			{
				copied += read;
				
				VVWWVWVVWVWVVWVWWWWWWWVWWWWVVVWVWWVWWWWWWVWWVWV.Write  (buffer, 0, read);
			}
			
		}
		finally
		{
			source.Seek (savedPosition, SeekOrigin.Begin);
		}
	}
	
	
	public void VWVVVWWWWVVWWVWWWVVVWWWWWVVWVWWWWVVVVWVVVVVWWWV()
	{
	}

	/// <summary>
	/// Passes the output stream to the base constructor; every record written by this class ends up
	/// in that stream.
	/// </summary>
	public VVVVWVWVWWVWWVVWWVWWWVWVVWWVWVVVVWWVWVVVWVVVWVV(Stream output) : base(output)
	{
	}
}
