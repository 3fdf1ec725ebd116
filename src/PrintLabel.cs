using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;

namespace PrintDriverIntegration
{
  /// <summary>
  /// Reaches one printer in two ways: command frames and status reads pass raw through the
  /// Windows spooler, winspool.drv, and image files are printed through the print driver.
  /// </summary>
  internal class PrintLabel
  {
    /// <summary>
    /// DOC_INFO_1 of the spooler: the document's name, no output file, and its data type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    private class DocInfo
    {
      public string DocName;
      public string OutputFile;
      public string DataType;
    }

    [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, SetLastError = true)]
    private static extern bool OpenPrinter(string printer, out IntPtr handle, IntPtr defaults);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool ClosePrinter(IntPtr handle);

    [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, SetLastError = true)]
    private static extern bool StartDocPrinter(IntPtr handle, int level, [In] DocInfo docInfo);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool EndDocPrinter(IntPtr handle);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool StartPagePrinter(IntPtr handle);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool EndPagePrinter(IntPtr handle);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool WritePrinter(IntPtr handle, IntPtr bytes, int count, out int written);

    [DllImport("winspool.drv", SetLastError = true)]
    private static extern bool ReadPrinter(IntPtr handle, [Out] byte[] bytes, int count, out int read);

    /// <summary>
    /// Path of the image file that PrintImageFile prints.
    /// </summary>
    public string File { get; set; }

    /// <summary>
    /// Name of the printer that PrintImageFile prints on.
    /// </summary>
    public string Printer { get; set; }

    /// <summary>
    /// Prints File on Printer through the print driver, drawn at width x height in the page's
    /// units, hundredths of an inch. Throws when the file is no image or printing fails.
    /// </summary>
    public void PrintImageFile(int width, int height)
    {
      // Loading first makes a file that is no image throw before anything is printed.
      using (Image image = Image.FromFile(File))
      using (PrintDocument document = new PrintDocument())
      {
        document.PrinterSettings.PrinterName = Printer;
        document.PrintPage += (sender, e) => e.Graphics.DrawImage(image, 0, 0, width, height);
        document.Print();
      }
    }

    /// <summary>
    /// Writes count bytes to the printer as one RAW spooler document. True only when every byte
    /// was written.
    /// </summary>
    public bool SendBytesToPrinter(string printer, IntPtr bytes, int count)
    {
      IntPtr handle;
      int written = 0;
      bool bOk = false;

      if (OpenPrinter(printer, out handle, IntPtr.Zero))
      {
        // A RAW document hands the bytes to the printer unchanged.
        if (StartDocPrinter(handle, 1, new DocInfo { DocName = "Command", DataType = "RAW" }))
        {
          if (StartPagePrinter(handle))
          {
            bOk = WritePrinter(handle, bytes, count, out written) && written == count;
            EndPagePrinter(handle);
          }
          EndDocPrinter(handle);
        }
        ClosePrinter(handle);
      }
      return bOk;
    }

    /// <summary>
    /// Reads up to count bytes back from the printer into buffer, within a document named name,
    /// and sets returned to the number read. True when the read succeeded.
    /// </summary>
    public bool ReadBytesFromPrinter(string printer, byte[] buffer, int count, ref int returned, string name)
    {
      IntPtr handle;
      bool bOk = false;

      if (OpenPrinter(printer, out handle, IntPtr.Zero))
      {
        if (StartDocPrinter(handle, 1, new DocInfo { DocName = name, DataType = "RAW" }))
        {
          bOk = ReadPrinter(handle, buffer, count, out returned);
          EndDocPrinter(handle);
        }
        ClosePrinter(handle);
      }
      return bOk;
    }
  }
}
