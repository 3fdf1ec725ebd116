/*
 * Exercises SlidePrinter end to end. Each test instance makes its own temp directory, points the
 * spooler stub at it through WINSPOOL_STUB_DIR and selects the printer on the shared singleton.
 * Tests write a 128-byte status record for Refresh and PreloadSlide to read. They then compare the
 * bytes the commands wrote against hand-built frames whose last byte is a checksum.
 * NativeBytesKeptBy samples glibc's heap around many calls to show that each command frees the
 * native buffer it allocates.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Xunit;

namespace PrintDriverIntegration.Tests
{
  /// <summary>
  /// Runs each job through SlidePrinter.Instance against the spooler stand-in of stubs/winspool,
  /// which reads the printer's status record from NAME.in and appends what is sent to NAME.out,
  /// and prints on the CUPS queue of the same name.
  /// </summary>
  public class SlidePrinterTests : IDisposable
  {
    private const string PrinterName = "SlidePrinter";

    /// <summary>
    /// xUnit builds a new class instance for each test, so every test gets a fresh, empty directory
    /// with no NAME.out from an earlier test.
    /// </summary>
    private readonly string _stubDir = Path.Combine(Path.GetTempPath(), "winspool-" + Guid.NewGuid());

    public SlidePrinterTests()
    {
      Directory.CreateDirectory(_stubDir);
      Environment.SetEnvironmentVariable("WINSPOOL_STUB_DIR", _stubDir);
      // Instance is shared by all tests, so the printer name is set again for each one.
      SlidePrinter.Instance.SetPrinter(PrinterName);
    }

    public void Dispose()
    {
      Directory.Delete(_stubDir, true);
    }

    /// <summary>
    /// A good 128-byte status record with the given ribbon byte and ribbon count.
    /// </summary>
    private static byte[] StatusRecord(byte ribbon, ushort ribbonRemaining)
    {
      byte[] record = new byte[128];

      record[0] = 27;
      record[5] = 7;
      Encoding.ASCII.GetBytes("FW 1.2.3        ").CopyTo(record, 8);
      Encoding.ASCII.GetBytes("AB12").CopyTo(record, 24);
      // Bits 0, 4, 13 and 14: three errors, and bit 14 names none.
      record[28] = 0x11;
      record[29] = 0x60;
      record[33] = 0x80;
      record[57] = 1;
      record[58] = 3;
      record[59] = ribbon;
      record[61] = 0x0A;
      record[62] = 0xFF;
      record[70] = 37;
      record[71] = 0x80;
      record[73] = 0x01;
      record[75] = (byte)'B';
      record[76] = (byte)'O';
      record[79] = 1;
      record[96] = 11;
      record[97] = 12;
      record[98] = 130;
      record[99] = 140;
      record[100] = 0xC3;
      record[108] = (byte)(ribbonRemaining >> 8);
      record[109] = (byte)ribbonRemaining;
      record[110] = 1;
      return record;
    }

    private void SetStatus(byte[] record)
    {
      File.WriteAllBytes(Path.Combine(_stubDir, PrinterName + ".in"), record);
    }

    private byte[] Sent()
    {
      string file = Path.Combine(_stubDir, PrinterName + ".out");

      // No output file means nothing was sent, which the tests read as an empty array.
      return File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
    }

    /// <summary>
    /// glibc's heap statistics, of which Uordblks is the bytes held; under Mono
    /// Marshal.AllocCoTaskMem takes its memory from malloc.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    private struct MallInfo2
    {
      /// <summary>
      /// Fields follow glibc's struct mallinfo2 in order, each a size_t, so UIntPtr matches their
      /// width; Uordblks must stay eighth.
      /// </summary>
      public UIntPtr Arena, Ordblks, Smblks, Hblks, Hblkhd, Usmblks, Fsmblks, Uordblks, Fordblks, Keepcost;
    }

    [DllImport("libc")]
    private static extern MallInfo2 mallinfo2();

    /// <summary>
    /// The fewest heap bytes that 1000 runs of job left held in any of three rounds after a
    /// warm-up round. A buffer that the job never frees shows in every round.
    /// </summary>
    private static long NativeBytesKeptBy(Func<bool> job)
    {
      long fewest = long.MaxValue;

      // Round 0 is a warm-up whose growth is not counted.
      for (int round = 0; round < 4; round++)
      {
        GC.Collect();
        GC.WaitForPendingFinalizers();
        long before = (long)mallinfo2().Uordblks;
        for (int i = 0; i < 1000; i++)
        {
          job();
        }
        GC.Collect();
        GC.WaitForPendingFinalizers();
        if (round > 0)
        {
          // Taking the smallest round ignores noise that raises only some rounds. The difference
          // can be negative, hence the callers' long.MinValue lower bound.
          fewest = Math.Min(fewest, (long)mallinfo2().Uordblks - before);
        }
      }
      return fewest;
    }

    [Fact]
    public void RefreshReadsStatusRecord()
    {
      SlidePrinter printer = SlidePrinter.Instance;

      SetStatus(StatusRecord(1, 2500));

      Assert.True(printer.Refresh(0, 0));
      Assert.Equal(new object[] { SPSystemErrors.HeadLifterError, SPSystemErrors.PaperOut, SPSystemErrors.RibbonSupplyContact }, printer.SystemError.ToArray());
      // Bytes 28 and 29 are read low byte first: 0x11 + (0x60 << 8) = 0x6011.
      Assert.Equal(0x6011, printer.ErrorBytes);
      Assert.Equal(SPSystemStatus.Busy, printer.SystemBusy);
      Assert.Equal(SPPrintingStatus.PrinterBusy, printer.PrintingStatus);
      Assert.Equal(SPCoverFlag.Open, printer.CoverFlag);
      Assert.Equal(RibbonModels.Mono, printer.RibbonType);
      Assert.True(printer.InPreloadMode);
      // A Mono ribbon with 2500 left out of 5000 gives 50.
      Assert.Equal(50, printer.RibbonPercentRemaining);
      Assert.Equal(37, printer.SlidePercentRemaining);
      // Values trace back to the record. The serials are bytes 61 and 100 onward as hex. The bytes
      // 0x80, 0x00, 0x01, 0x00 at 71 to 74, read high byte first, give 2147483904. Bytes 108 and
      // 109 give 2500, and bytes 96 to 99 give the offsets and heats.
      Assert.Equal(
        "----  Slide Printer ----\r\n" +
        "    Record: 7\r\n" +
        "    FW Ver: FW 1.2.3        (AB12)\r\n" +
        "    Status: Busy\r\n" +
        "    Printing Status: PrinterBusy\r\n" +
        "    Cover: Open\r\n" +
        "    Slide Output Full: True\r\n" +
        "    Cartridge Has Been Removed: True\r\n" +
        "    Error: HeadLifterError\r\n" +
        "    Error: PaperOut\r\n" +
        "    Error: RibbonSupplyContact\r\n" +
        "\r\n    Ribbon Type: Mono\r\n" +
        "    Ribbon Serial: C300000000000000\r\n" +
        "    Ribbons Remaining: 2500\r\n" +
        "\r\n    Slide Cartridge Type: 3\r\n" +
        "    Slide Cartridge Serial: 0AFF000000000000\r\n" +
        "    Slides Remaining: 37\r\n" +
        "    Slides Printed: 2147483904\r\n" +
        "\r\n    TOF Offset: 11\r\n" +
        "    Horz Offset: 12\r\n" +
        "    Overall Color Print Heat: 140\r\n" +
        "    Overall Black Print Heat: 130\r\n",
        printer.ToString());
    }

    [Theory]
    [InlineData(127, 27)]
    [InlineData(128, 0)]
    [InlineData(0, 0)]
    public void RefreshFailsOnBadOrMissingRecord(int length, byte first)
    {
      SlidePrinter printer = SlidePrinter.Instance;

      SetStatus(StatusRecord(1, 2500));
      // A good read first sets RecordNum to 7, so the later check shows that a failed read keeps
      // it.
      Assert.True(printer.Refresh(0, 0));

      // Length 0 leaves no NAME.in, so the read itself fails.
      File.Delete(Path.Combine(_stubDir, PrinterName + ".in"));
      // 127 bytes is one short of a record, and 128 bytes starting with 0 lack the leading 27, so
      // each is rejected like a missing file.
      if (length > 0)
      {
        byte[] record = new byte[length];
        record[0] = first;
        SetStatus(record);
      }

      Assert.False(printer.Refresh(1, 0));
      Assert.Equal("----  Slide Printer ----\r\n    NOT CONNECTED\r\n", printer.ToString());
      Assert.Equal(7, printer.RecordNum);
    }

    [Theory]
    [InlineData(1, "Mono", 24)]
    [InlineData(4, "CMYK", 120)]
    [InlineData(7, "Invalid", 120)]
    public void RibbonByteGivesTypeAndPercent(byte ribbon, string type, int percent)
    {
      // 1200 left: a Mono ribbon counts 5000 as full, any other 1000, with no clamp.
      SetStatus(StatusRecord(ribbon, 1200));

      Assert.True(SlidePrinter.Instance.Refresh(0, 0));
      Assert.Equal(type, SlidePrinter.Instance.RibbonType.ToString());
      Assert.Equal(percent, SlidePrinter.Instance.RibbonPercentRemaining);
    }

    [Fact]
    public void SetupCommandsSendTheirFrames()
    {
      SlidePrinter printer = SlidePrinter.Instance;

      Assert.True(printer.SetOverallBlackPrintHeat(250));
      Assert.True(printer.SetOverallColorPrintHeat(100));
      Assert.True(printer.SetVertOffset(5));
      Assert.True(printer.SetHorzOffset(6));
      Assert.True(printer.SetSlideType(3));
      Assert.True(printer.SetSlideCount(100));
      Assert.True(printer.RestoreFacDefaults());
      Assert.True(printer.SendReset());

      // Each frame is eight bytes ending in the low byte of the sum of the first seven; for black
      // heat 27+4+0+12+1+250+0 = 294, and 294 mod 256 = 38. Slide type carries its value at index
      // 4, slide count at index 5.
      Assert.Equal(new byte[]
      {
        27, 4, 0, 12, 1, 250, 0, 38,
        27, 4, 0, 13, 1, 100, 0, 145,
        27, 4, 0, 10, 1, 5, 0, 47,
        27, 4, 0, 11, 1, 6, 0, 49,
        27, 4, 11, 0, 3, 0, 0, 45,
        27, 4, 11, 1, 0, 100, 0, 143,
        27, 4, 21, 0, 0, 0, 0, 52,
        27, 4, 5, 0, 0, 0, 0, 36
      }, Sent());

      // A printer that cannot be written to makes the command report false.
      Directory.Delete(_stubDir, true);
      Assert.False(printer.SendReset());
      Directory.CreateDirectory(_stubDir);

      // Each command frees its frame's buffer: 1000 sends hold less than one byte each.
      foreach (Func<bool> command in new Func<bool>[] { () => printer.SetOverallBlackPrintHeat(250), () => printer.SetSlideType(3),
        () => printer.SetSlideCount(100), printer.RestoreFacDefaults, printer.SendReset })
      {
        // A leaked frame buffer of at least eight bytes would hold 8000 bytes or more over 1000
        // sends, well past this bound.
        Assert.InRange(NativeBytesKeptBy(command), long.MinValue, 999);
      }
    }

    [Theory]
    [InlineData(1, 1, 130)]
    [InlineData(4, 4, 140)]
    [InlineData(2, 0, 0)]
    public void PreloadSlideSendsFrameForMonoAndCMYK(byte ribbon, byte mode, byte heat)
    {
      SetStatus(StatusRecord(ribbon, 2500));

      if (mode == 0)
      {
        // Ribbon byte 2 makes PreloadSlide refuse before anything is written.
        Assert.False(SlidePrinter.Instance.PreloadSlide());
        Assert.Empty(Sent());
        return;
      }

      DateTime now = DateTime.Now;
      byte[] expected = new byte[24];
      // Mode repeats the ribbon byte. Heat is the black heat, byte 98, for Mono and the color
      // heat, byte 99, for CMYK. The date follows as month, day and two-digit year.
      new byte[] { 27, 81, 22, 1, mode, heat, 0, (byte)now.Month, (byte)now.Day, (byte)(now.Year % 100) }.CopyTo(expected, 0);
      // The checksum byte is still 0 while summing, so this is the low byte of the sum of the
      // first 23 bytes.
      expected[23] = (byte)expected.Sum(b => b);

      Assert.True(SlidePrinter.Instance.PreloadSlide());
      Assert.Equal(expected, Sent());
      Assert.InRange(NativeBytesKeptBy(SlidePrinter.Instance.PreloadSlide), long.MinValue, 999);
    }

    [Fact]
    public void PrintImageFilePrintsOnTheQueue()
    {
      string image = Path.Combine(_stubDir, "slide.png");
      string notImage = Path.Combine(_stubDir, "slide.txt");
      string pdfDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
      // Starting a second early lets a PDF stamped within the same second as the print still
      // count.
      DateTime start = DateTime.Now.AddSeconds(-1);

      using (Bitmap bitmap = new Bitmap(87, 67))
      {
        bitmap.Save(image);
      }
      File.WriteAllText(notImage, "no image");

      // The text file makes Image.FromFile throw, which PrintImageFile reports as false instead of
      // throwing.
      Assert.False(SlidePrinter.Instance.PrintImageFile(notImage));
      Assert.True(SlidePrinter.Instance.PrintImageFile(image));

      // CUPS turns the job into a PDF a moment later.
      for (int i = 0; i < 60 && !(Directory.Exists(pdfDir) && Directory.GetFiles(pdfDir, "*.pdf").Any(f => File.GetLastWriteTime(f) > start)); i++)
      {
        Thread.Sleep(500);
      }
      Assert.Contains(Directory.GetFiles(pdfDir, "*.pdf"), f => File.GetLastWriteTime(f) > start);
    }
  }
}
