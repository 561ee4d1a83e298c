using System;
using System.IO;
using System.IO.Compression;

namespace ASPNetFlash.FlashTools
{
	/// <summary>
	/// Reads the header of a SWF file: its version and its frame size in twips.
	/// </summary>
	public class SWFFile
	{
		private int mint_version;
		private int mint_frameWidth;
		private int mint_frameHeight;

		/// <summary>
		/// Opens the file and reads the header. A file that is neither "FWS" (uncompressed) nor
		/// "CWS" (zlib) throws.
		/// </summary>
		public SWFFile(string str_filePath)
		{
			using (FileStream fstr_file = File.OpenRead(str_filePath)) {
				byte[] bytes_header = new byte[8];
				ReadFully(fstr_file, bytes_header, 0);
				string str_signature = System.Text.Encoding.ASCII.GetString(bytes_header, 0, 3);
				Stream str_body = fstr_file;
				if (str_signature == "CWS") {
					// Everything after the first 8 bytes is zlib data: skip its 2-byte header.
					ReadFully(fstr_file, new byte[2], 0);
					str_body = new DeflateStream(fstr_file, CompressionMode.Decompress);
				} else if (str_signature != "FWS") {
					throw new InvalidDataException("Not a SWF file: " + str_filePath);
				}
				mint_version = bytes_header[3];

				// The frame size RECT: 5 bits of Nbits, then Xmin, Xmax, Ymin and Ymax as signed
				// Nbits-bit values, most significant bit first.
				byte[] bytes_first = new byte[1];
				ReadFully(str_body, bytes_first, 0);
				int int_bits = bytes_first[0] >> 3;
				byte[] bytes_rect = new byte[(5 + 4 * int_bits + 7) / 8];
				bytes_rect[0] = bytes_first[0];
				ReadFully(str_body, bytes_rect, 1);
				int int_position = 5;
				long lng_xMin = ReadSignedBits(bytes_rect, ref int_position, int_bits);
				long lng_xMax = ReadSignedBits(bytes_rect, ref int_position, int_bits);
				long lng_yMin = ReadSignedBits(bytes_rect, ref int_position, int_bits);
				long lng_yMax = ReadSignedBits(bytes_rect, ref int_position, int_bits);
				mint_frameWidth = (int)(lng_xMax - lng_xMin);
				mint_frameHeight = (int)(lng_yMax - lng_yMin);
			}
		}

		/// <summary>
		/// The SWF version byte.
		/// </summary>
		public int Version {
			get {
				return mint_version;
			}
		}

		/// <summary>
		/// Frame width in twips (Xmax - Xmin).
		/// </summary>
		public int FrameWidth {
			get {
				return mint_frameWidth;
			}
		}

		/// <summary>
		/// Frame height in twips (Ymax - Ymin).
		/// </summary>
		public int FrameHeight {
			get {
				return mint_frameHeight;
			}
		}

		private static void ReadFully(Stream str_input, byte[] bytes_buffer, int int_offset)
		{
			while (int_offset < bytes_buffer.Length) {
				int int_read = str_input.Read(bytes_buffer, int_offset, bytes_buffer.Length - int_offset);
				if (int_read <= 0) {
					throw new EndOfStreamException("The SWF header is cut short.");
				}
				int_offset += int_read;
			}
		}

		private static long ReadSignedBits(byte[] bytes_data, ref int int_position, int int_count)
		{
			long lng_value = 0;
			for (int i = 0; i < int_count; i++, int_position++) {
				lng_value = (lng_value << 1) | (uint)((bytes_data[int_position >> 3] >> (7 - (int_position & 7))) & 1);
			}
			if (int_count > 0 && (lng_value & (1L << (int_count - 1))) != 0) {
				lng_value -= 1L << int_count;
			}
			return lng_value;
		}
	}
}
