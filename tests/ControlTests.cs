/*
 * Checks, with no page or server, that the Flash control tidies player version strings, that
 * EmbeddedResourceManager unpacks the script as inline content and the binary resources as files,
 * and that SWFFile reads the version and frame size from both plain and zlib-compressed headers.
 */
using System;
using System.IO;
using System.IO.Compression;
using ASPNetFlash.FlashTools;
using Xunit;

namespace ASPNetFlash.Tests
{
	/// <summary>
	/// The parts that run without a page: the player version rule, the resources and the SWF header.
	/// </summary>
	public class ControlTests
	{
		[Fact]
		public void PlayerVersionIsNormalisedAndInvalidOnesAreRefused()
		{
			Flash movie = new Flash();
			// Both the 'r' and ',' separators are expected to become '.', and setting a version by
			// hand turns auto-detection off.
			movie.PlayerVersion = "10r1";
			Assert.Equal("10.1", movie.PlayerVersion);
			Assert.False(movie.PlayerVersionAutoDetect);
			movie.PlayerVersion = "9,2";
			Assert.Equal("9.2", movie.PlayerVersion);

			// A trailing separator is refused, and the earlier "9.2" must survive, so a failed set
			// leaves the control unchanged.
			Assert.Throws<ArgumentException>(() => movie.PlayerVersion = "10.");
			Assert.Equal("9.2", movie.PlayerVersion);
		}

		[Fact]
		public void EmbeddedResourcesUnpack()
		{
			EmbeddedResourceManager resources = new EmbeddedResourceManager(typeof(Flash));
			EmbeddedResource script = resources.UnpackEmbeddedResource("aspnetflash.js", "6", false);
			// Because the script comes back as content and not as a path,
			// MediaManager.CreateChildControls writes it inline instead of as a src tag.
			Assert.False(script.IsFilePath);
			Assert.StartsWith("<script language=\"javascript\">", script.Content);
			Assert.Contains("function ASPNetFlash_renderObjectForID(id, objectCode)", script.Content);
			Assert.True(resources.UnpackEmbeddedResource("Resources.Flash.aspnetflash_flash_DebugConsole.swf", "3", false).IsFilePath);
			Assert.True(resources.UnpackEmbeddedResource("aspnetflash_logo_FlashWatermark.png", "", false).IsFilePath);
			// An unknown name gives null, not an empty resource.
			Assert.Null(resources.UnpackEmbeddedResource("aspnetflash.txt", "", false));
		}

		[Theory]
		[InlineData("FWS")]
		[InlineData("CWS")]
		public void SWFHeaderGivesVersionAndFrameSize(string str_signature)
		{
			// Version 10; RECT with Nbits 15: Xmin -100, Xmax 11000, Ymin 20, Ymax 8020.
			byte[] bytes_rect = { 0x7F, 0xF9, 0xC5, 0x5F, 0x00, 0x05, 0x0F, 0xAA, 0x00 };
			byte[] bytes_body = bytes_rect;
			// For "CWS" the body is the two zlib header bytes that SWFFile skips, then raw deflate
			// data; leaveOpen keeps the memory stream usable after disposing the DeflateStream
			// flushes it, so ToArray runs only after that.
			if (str_signature == "CWS") {
				MemoryStream compressed = new MemoryStream();
				compressed.Write(new byte[] { 0x78, 0x9C }, 0, 2);
				using (DeflateStream deflate = new DeflateStream(compressed, CompressionMode.Compress, true)) {
					deflate.Write(bytes_rect, 0, bytes_rect.Length);
				}
				bytes_body = compressed.ToArray();
			}
			string str_path = Path.GetTempFileName();
			using (FileStream file = File.Create(str_path)) {
				file.Write(System.Text.Encoding.ASCII.GetBytes(str_signature), 0, 3);
				// Version byte 10, then four bytes that fill out the 8-byte header SWFFile reads
				// before the RECT.
				file.Write(new byte[] { 10, 0, 0, 0, 0 }, 0, 5);
				file.Write(bytes_body, 0, bytes_body.Length);
			}
			SWFFile swf = new SWFFile(str_path);
			Assert.Equal(10, swf.Version);
			// Width is Xmax - Xmin = 11000 - (-100) = 11100; height is 8020 - 20 = 8000.
			Assert.Equal(11100, swf.FrameWidth);
			Assert.Equal(8000, swf.FrameHeight);

			// A signature that is neither "FWS" nor "CWS" must throw.
			File.WriteAllText(str_path, "ZWS not a SWF file");
			Assert.ThrowsAny<Exception>(() => new SWFFile(str_path));
			File.Delete(str_path);
		}
	}
}
