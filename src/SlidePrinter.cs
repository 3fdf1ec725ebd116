/*
 * Drives a slide printer over a raw byte channel held in one PrintLabel object. It builds
 * fixed-length command frames that start with ESC and end in an additive checksum, copies each
 * into unmanaged memory and sends it. It reads back fixed-size status and chip responses and
 * decodes them into cached properties on one shared instance created at type initialization.
 * SetPrinter sets the device name that every send and read passes on. The status properties,
 * percentages and ToString show only defaults until a Refresh succeeds, and PreloadSlide itself
 * refreshes first, then builds its frame from the ribbon type and print heat that refresh just
 * read.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace PrintDriverIntegration
{
  #region Slide Printer Enumerations

  /// <summary>
  /// Refresh decodes this from the ASCII character at status byte 75: 'B' gives Busy, 'X' gives
  /// PowerOff, and any other character falls back to Idle.
  /// </summary>
  public enum SPSystemStatus 
  {
    Idle, 
    Busy,
    PowerOff
  };
  /// <summary>
  /// Refresh picks PrinterBusy for any nonzero status byte 79 and PrinterReady only for zero; these
  /// numeric values are never compared with that byte, so a raw 0x01 still maps to PrinterBusy.
  /// </summary>
  public enum SPPrintingStatus 
  {
    PrinterReady = 0x00,
    PrinterBusy  = 0x80
  };
  public enum SPCoverFlag 
  {
    Unknown = 0x00, 
    Closed  = 0x01, 
    Open    = 0x02
  };
  /// <summary>
  /// The implicit values 0 through 13 line up with the bit positions ProcessErrorByte tests in the
  /// 16-bit error word, although that method names each member rather than casting the bit index.
  /// </summary>
  public enum SPSystemErrors
  {
    HeadLifterError =0,     InvalidRibbon,            RibbonAdvanceError,
    PaperJamError,          PaperOut,                 HeadLoadingError,
    RibbonPWMError,         InvalidCartridge,         RibbonOut,
    RibbonBreak,            ModelNumber,              OutputFull,
    /// <summary>
    /// PrinterError and None sit at 0x62 and 0x63, outside the 0 to 13 range, and ProcessErrorByte
    /// never adds either of them.
    /// </summary>
    SlideCartridgeContact,  RibbonSupplyContact,      PrinterError=0x62,
    None = 0x63
  };
  /// <summary>
  /// Refresh compares status byte 59 with these values; any byte other than 1 to 4 or 0xff becomes
  /// Invalid, a raw 0 included. PreloadSlide accepts only Mono and CMYK and writes the member's
  /// value straight into its frame.
  /// </summary>
  public enum RibbonModels
  {
    Invalid = 0x00,
    Mono,
    TwoColor,
    ThreeColor,
    CMYK,
    /// <summary>
    /// Refresh matches 0xff on its own, so a missing ribbon stays apart from an unrecognised byte.
    /// </summary>
    Missing = 0xff
  }
  public enum SlideModels
  {
    Invalid = 0x00,
    Valid,
    Missing = 0xff
  }
  public enum SPRibbonTypes
  {
    Unknown = 0x00,
    Mono,
    Cyan,
    Magenta,
    Yellow,
    Black
  }

  #endregion

  /// <summary>
  /// Holds the printer's last decoded status next to the command builders. Only GetFlashChipInfo
  /// and Refresh take the monitor on this instance; the Set methods, RestoreFacDefaults, SendReset
  /// and the send inside PreloadSlide run outside it.
  /// </summary>
  internal class SlidePrinter
  {
                  /// <summary>
                  /// Private, so the static field at the end of the class is the only instance.
                  /// LastStatusValid starts false, which makes ToString print the not-connected
                  /// line until a Refresh succeeds, and FWVersion and FWChksum show "?" until then.
                  /// </summary>
                  private SlidePrinter() 
    {
      //	Create singleton.
      //
                              LastStatusValid     = false;
                              FWVersion           = "?";
                              FWChksum            = "?";
                              // SystemError starts as an empty list rather than null, so it can be
                              // enumerated before any error word is decoded.
                              SystemError         = new ArrayList();
                              // This PrintLabel lives as long as the singleton and carries the
                              // device name used by every send and read.
                              _printLabel         = new PrintLabel();
    }
    /// <summary>
    /// Returns the object built by the static initializer; there is no lazy creation and no reset.
    /// </summary>
    public                      static SlidePrinter Instance  { 
                                                                                                                        get { return instance; }  
    }
                              /// <summary>
                              /// The getter recomputes from RibbonRemaining on every read and
                              /// overwrites the backing field, so a value stored through the setter
                              /// lasts only until the next get.
                              /// </summary>
                              public int          RibbonPercentRemaining  {    
                                                                                                                        get
                                                                                                                        {
                                                                                                                          // A Mono ribbon scales against 5000 units and every
                                                                                                                          // other RibbonType, Missing and Invalid included,
                                                                                                                          // against 1000. Example: RibbonRemaining 2500 on
                                                                                                                          // Mono gives (2500/5000.0)*100 = 50, and 250 on CMYK
                                                                                                                          // gives 25. The int cast truncates, so 2549 on Mono
                                                                                                                          // gives 50, not 51.
                                                                                                                          if (RibbonType == RibbonModels.Mono)
                                                                                                                          {
                                                                                                                                            _ribbonPercentRemaining = (int)((RibbonRemaining / 5000.0) * 100);
                                                                                                                          }
                                                                                                                          else
                                                                                                                          {
                                                                                                                                            _ribbonPercentRemaining = (int)((RibbonRemaining / 1000.0) * 100);
                                                                                                                          }
                                                                                                                          return _ribbonPercentRemaining;
                                                                                                                        }  
                                                                                                                        set
                                                                                                                        {
                                                                                                                                            _ribbonPercentRemaining = value;
                                                                                                                        } 
                                                                                                                }
                              /// <summary>
                              /// Prints through the shared PrintLabel and turns any exception from
                              /// that call into false, so the boolean is the caller's only sign of
                              /// failure.
                              /// </summary>
                              public bool         PrintImageFile(string file)
                              {
                                                                                                                        // The path is stored on the shared PrintLabel before
                                                                                                                        // printing and stays set there after the call
                                                                                                                        // returns.
                                                                                                                        _printLabel.File    = file;

                                                                                                                        try
                                                                                                                        {
                                                                                                                                            // Both numeric arguments are fixed here; no member
                                                                                                                                            // of this class varies them.
                                                                                                                                            _printLabel.PrintImageFile(87, 67);
                                                                                                                        }
                                                                                                                        catch (Exception)
                                                                                                                        {
                                                                                                                                            return false;
                                                                                                                        }
                                                                                                                        return true;
                              }
    /// <summary>
    /// Same pattern as RibbonPercentRemaining: each get recomputes from SlidesRemaining against a
    /// base of 100 and overwrites what the setter stored. Example: SlidesRemaining 37 gives
    /// (37/100.0)*100 = 37.
    /// </summary>
    public                      int                 SlidePercentRemaining  {
                                                                                                                        get 
                                                                                                                        {                           
                                                                                                                                            _slidePercentRemaining = (int)((SlidesRemaining/100.0) * 100);
                                                                                                                                            return _slidePercentRemaining;
                                                                                                                        }
                                                                                                                        set 
                                                                                                                        {
                                                                                                                                            _slidePercentRemaining =  value;
                                                                                                                        }
                                                                                                                }
                              /// <summary>
                              /// Stores the name in both the Printer property and the PrintLabel's
                              /// copy; every send and read in this class passes
                              /// _printLabel.Printer, so that second assignment is the one that
                              /// retargets them.
                              /// </summary>
                              public void         SetPrinter(string printer) 
    {                   
                              Printer         = printer;
                              _printLabel.Printer    = printer;
                              }

                              /// <summary>
                              /// Reads a chip record and splits its product text into a description
                              /// and a lot number, plus a manufacturer string. With ribbon true it
                              /// first sends the 8-byte query frame; with ribbon false it only
                              /// reads. It returns false only when an exception is thrown; a read
                              /// that fails or returns fewer than 263 bytes still returns true and
                              /// leaves the ref arguments as the caller passed them.
                              /// </summary>
                              private bool        GetFlashChipInfo(bool ribbon, ref string manf, ref string description, ref string lotNumber)
    {
                              // Taken before the try and released in the outer finally, so every
                              // return below, the early false returns included, lets go of the
                              // lock. Refresh takes the same monitor, so a status read and a chip
                              // read cannot interleave.
                              Monitor.Enter(this); 
                              byte[]              bufGetEEPdata = null;
                              byte                bChk;
                              int                 j;
                              IntPtr              ptrGetEEPdata = IntPtr.Zero;
                              byte[]              bufReturn;
                              int                 nReturned;
                              string              strChipProd;
                              string[]            tokens;
                              string[]            arrStringTokens;

                            try
                            {
      if (ribbon)
      {
                              try
                              {
                                                                                                                        // Build command to get EEPROM data.
                                                                                                                        //
                                                                                                                        bufGetEEPdata    = new byte[8];
                                                                                                                        // Frame layout is ESC, command byte 4, a subcommand
                                                                                                                        // and arguments in bytes 2 to 6, then the checksum
                                                                                                                        // in byte 7; the other 8-byte senders below share
                                                                                                                        // this layout.
                                                                                                                        bufGetEEPdata[0] = 27;      //  ESC
                                                                                                                        bufGetEEPdata[1] = 4;       //  GI CMD
                                                                                                                        bufGetEEPdata[2] = 0x12;    
                                                                                                                        bufGetEEPdata[3] = 0x41;
                                                                                                                        bufGetEEPdata[4] = 0;
                                                                                                                        bufGetEEPdata[5] = 0;
                                                                                                                        bufGetEEPdata[6] = 0;
                                                                                                                        // The checksum is the byte sum of the first seven
                                                                                                                        // bytes and wraps modulo 256 because bChk is a byte.
                                                                                                                        // Here 27 + 4 + 0x12 + 0x41 = 114, so byte 7 is 114.
                                                                                                                        bChk             = 0x00;

                                                                                                                        // Calculate checksum.
                                                                                                                        //
                                                                                                                        for (j = 0; j < bufGetEEPdata.Length-1; j++) 
                                                                                                                        {
                                                                                                                                            bChk += bufGetEEPdata[j];
                                                                                                                        }
                                                                                                                        bufGetEEPdata[7] = bChk;

                                                                                                                        // Allocate unmanaged buffer for EEPROM command.
                                                                                                                        //
                                                                                                                        ptrGetEEPdata = Marshal.AllocCoTaskMem(8);
                                                                                                                        // The send takes a native pointer, so the managed
                                                                                                                        // frame is copied into CoTaskMem memory that the
                                                                                                                        // finally block releases.
                                                                                                                        Marshal.Copy(bufGetEEPdata, 0, ptrGetEEPdata, 8);

                                                                                                                        // Write EEPROM command to printer.
                                                                                                                        //
                                                                                                                        if (_printLabel != null)
              _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrGetEEPdata, 8);
                              }
                              catch (Exception)
                              {
                                                                                                                        // A failed send returns before any read, so the ref
                                                                                                                        // arguments keep their incoming values.
                                                                                                                        return false;
                              }
                              finally
                              {
                                                                                                                        // Frees the request buffer, also on the early
                                                                                                                        // return above.
                                                                                                                        Marshal.FreeCoTaskMem(ptrGetEEPdata);
                              }
      }

                              try
                              {
                                                                                                                        bufReturn = new byte[263]; // 4 byte response header + 256 bytes of data + 3 extra response bytes
                                                                                                                        nReturned = 0;

                                                                                                                        // Parsing needs a successful read that fills the
                                                                                                                        // whole 263-byte buffer; the string argument is
                                                                                                                        // passed through as is.
                                                                                                                        if (_printLabel != null && _printLabel.ReadBytesFromPrinter(_printLabel.Printer, bufReturn, 263, ref nReturned, "PRIMERA"))
                                                                                                                        {
                                                                                                                                            // Product text is the 34 bytes from 84 to 117 of the
                                                                                                                                            // response, trimmed only at its end, so leading
                                                                                                                                            // characters stay as read.
                                                                                                                                            if (nReturned == 263)
                                                                                                                                            {
                                                                                                                                                              // Get product and path data.
                                                                                                                                                              //
                                                                                                                                                              strChipProd = Encoding.ASCII.GetString(bufReturn, 84, 34).TrimEnd();
                                                                                                                                                              
                                                                                                                                                              // Split it before the first semi-colon.
                                                                                                                                                              //
                                                                                                                                                              tokens = strChipProd.Split(';');
                                                                                                                                                              // Two fields set only the description. Three fields
                                                                                                                                                              // also set the lot number from the third field and
                                                                                                                                                              // skip the second. Example: "ABC;X;123" gives
                                                                                                                                                              // description "ABC" and lotNumber "123".
                                                                                                                                                              if (tokens.Length == 2)
                                                                                                                                                              {
                                                                                                                                                                                description = tokens[0];
                                                                                                                                                              }
                                                                                                                                                              else if (tokens.Length == 3)
                                                                                                                                                              { // The string after the second semicolon is the lot number.

                                                                                                                                                                                description = tokens[0];
                                                                                                                                                                                lotNumber = tokens[2];
                                                                                                                                                              }
                                                                                                                                                              else
                                                                                                                                                              {
                                                                                                                                                                                // With no semicolon, or with four or more fields,
                                                                                                                                                                                // the text is split on spaces, and when the last
                                                                                                                                                                                // word is exactly two characters those two
                                                                                                                                                                                // characters are cut from the full string. Example:
                                                                                                                                                                                // "ABC 12" gives "ABC " with its trailing space
                                                                                                                                                                                // kept, while "ABC 123" stays whole.
                                                                                                                                                                                arrStringTokens = strChipProd.Split(' ');
                                                                                                                                                                                if (arrStringTokens.Length > 0 && arrStringTokens[arrStringTokens.Length-1].Length == 2)
                                                                                                                                                                                {
                                                                                                                                                                                                  description = strChipProd.Remove(strChipProd.Length - 2);
                                                                                                                                                                                }
                                                                                                                                                                                else
                                                                                                                                                                                {
                                                                                                                                                                                                  description = strChipProd;
                                                                                                                                                                                }
                                                                                                                                                              }

                                                                                                                                                              
                                                                                                                                                              // The manufacturer text is the next 34 bytes, 118 to
                                                                                                                                                              // 151, and is read only on this full-length path.
                                                                                                                                                              manf = Encoding.ASCII.GetString(bufReturn, 118, 34).TrimEnd();
                                                                                                                                            }
                                                                                                                        }
                              }
                              catch (Exception)
                              {
                                                                                                                        // Any exception while reading or parsing returns
                                                                                                                        // false; ref arguments assigned before the exception
                                                                                                                        // keep their new values.
                                                                                                                        return false;
                              }
                            } 
                            finally 
    {
                            Monitor.Exit(this);
    }
                            // Reached after a parsed record and also after a failed or short read.
                            return true;
    }
    /// <summary>
    /// Builds a multi-line report with CRLF line endings from cached properties only; it sends
    /// nothing to the printer, so it shows the state as of the last successful Refresh.
    /// </summary>
    public override string      ToString() 
    {
                              string              str = "";

                              str += "----  Slide Printer ----\r\n";

                              // LastStatusValid is false before the first successful Refresh and
                              // again after a Refresh runs out of retries, so in those cases only
                              // the header and the not-connected line print, even though older
                              // values are still cached.
                              if (LastStatusValid == false)
                                {
                                                  str += "    NOT CONNECTED\r\n";
                                }
                                else
                                {
                                                  str += "    Record: " + RecordNum + "\r\n";
                                                  str += "    FW Ver: " + FWVersion + "(" + FWChksum + ")\r\n";
                                                  str += "    Status: " + SystemBusy.ToString() + "\r\n";
                                                  str += "    Printing Status: " + PrintingStatus.ToString() + "\r\n";
                                                  str += "    Cover: " + CoverFlag.ToString() + "\r\n";
                                                  str += "    Slide Output Full: " + SlideOutputFull.ToString() + "\r\n";
                                                  str += "    Cartridge Has Been Removed: " + CartridgeHasBeenRemoved.ToString() + "\r\n";

                                                  // Each decoded error gets its own line; an empty
                                                  // list prints a single "None" line.
                                                  if (SystemError.Count > 0)
                                                  {
                                                                      foreach (SPSystemErrors err in SystemError)
                                                                      {
                                                                                            str += "    Error: " + err.ToString() + "\r\n";
                                                                      }
                                                  }
                                                  else
                                                  {
                                                                      str += "    Error: None\r\n";
                                                  }

                                                  // The ribbon and slide blocks print raw counts; the
                                                  // percentage properties are not used in this report.
                                                  str += "\r\n    Ribbon Type: " + RibbonType.ToString() + "\r\n";

                                                  try
                                                  {
                                                                      str += "    Ribbon Serial: " + RibbonSerial + "\r\n";
                                                  }
                                                  catch
                                                  {
                                                                      str += "    Ribbon Serial: ??\r\n";
                                                  }
                                                  // RibbonRemaining is the raw two-byte count from the
                                                  // status block, before any scaling to a percentage.
                                                  str += "    Ribbons Remaining: " + RibbonRemaining.ToString() + "\r\n";
                                                  str += "\r\n    Slide Cartridge Type: " + MediaType.ToString() + "\r\n";

                                                  try
                                                  {
                                                                      str += "    Slide Cartridge Serial: " + SlideCartridgeSerial + "\r\n";
                                                  }
                                                  catch
                                                  {
                                                                      str += "    Slide Cartridge Serial: ??\r\n";
                                                  }

                                                  str += "    Slides Remaining: " + SlidesRemaining.ToString() + "\r\n";
                                                  str += "    Slides Printed: " + SlidesPrinted.ToString() + "\r\n";
                                                  str += "\r\n    TOF Offset: " + TOFOffset.ToString() + "\r\n";
                                                  str += "    Horz Offset: " + HorzOffset.ToString() + "\r\n";
                                                  str += "    Overall Color Print Heat: " + OverallColorPrintHeat.ToString() + "\r\n";
                                                  str += "    Overall Black Print Heat: " + OverallBlackPrintHeat.ToString() + "\r\n";
                              }

                              return str;
    }
    public                      byte                SlideTypeMonoAdjust { get; set; }
    public                      byte                SlideTypeColorAdjust { get; set; }
    /// <summary>
    /// Rebuilds SystemError from the 16-bit error word. The list is cleared first so errors from an
    /// earlier status do not linger, then each set bit from 0 to 13 adds one member in bit order;
    /// bits 14 and 15 add nothing. Example: 0x0108 sets bits 3 and 8 and yields PaperJamError then
    /// RibbonOut.
    /// </summary>
    private                     void                ProcessErrorByte(ushort bError)
    {
                              SystemError.Clear();

                              // Each test masks a single bit, so several errors can be reported
                              // from one word and their order follows the bit order, not severity.
                              if ((bError & (1 << 0)) > 0) 
                                                  SystemError.Add(SPSystemErrors.HeadLifterError);

                              if ((bError & (1 << 1)) > 0)
                                                  SystemError.Add(SPSystemErrors.InvalidRibbon);

                              if ((bError & (1 << 2)) > 0)
                                                  SystemError.Add(SPSystemErrors.RibbonAdvanceError);

                              if ((bError & (1 << 3)) > 0)
                                                  SystemError.Add(SPSystemErrors.PaperJamError);

                              if ((bError & (1 << 4)) > 0)
                                                  SystemError.Add(SPSystemErrors.PaperOut);

                              if ((bError & (1 << 5)) > 0)
                                                  SystemError.Add(SPSystemErrors.HeadLoadingError);

                              if ((bError & (1 << 6)) > 0)
                                                  SystemError.Add(SPSystemErrors.RibbonPWMError);

                              if ((bError & (1 << 7)) > 0)
                                                  SystemError.Add(SPSystemErrors.InvalidCartridge);

                              if ((bError & (1 << 8)) > 0)
                                                  SystemError.Add(SPSystemErrors.RibbonOut);

                              if ((bError & (1 << 9)) > 0)
                                                  SystemError.Add(SPSystemErrors.RibbonBreak);

                              if ((bError & (1 << 10)) > 0)
                                                  SystemError.Add(SPSystemErrors.ModelNumber);

                              if ((bError & (1 << 11)) > 0)
                                                  SystemError.Add(SPSystemErrors.OutputFull);

                              if ((bError & (1 << 12)) > 0)
                                                  SystemError.Add(SPSystemErrors.SlideCartridgeContact);

                              if ((bError & (1 << 13)) > 0)
                                                  SystemError.Add(SPSystemErrors.RibbonSupplyContact);
    }
                              /// <summary>
                              /// Sends a 24-byte preload frame built from a fresh status. If the
                              /// refresh fails, or the ribbon is neither Mono nor CMYK, nothing is
                              /// sent and false is returned; otherwise the result is that of the
                              /// send.
                              /// </summary>
                              public bool         PreloadSlide()
    {
                              bool                bOk = true;
                              byte[]              bufPreload;
                              byte                bChk;
                              int                 j;
                              IntPtr              ptrPreload = IntPtr.Zero;

      // Two retries with 30 ms between them allow up to three status reads. The ribbon type and
      // heat values placed in the frame below come from this refresh.
      if (Refresh(2, 30))
      {
                              try
                              {
                                                                                                                        // Build command to preload the slide.
                                                                                                                        //
                                                                                                                        bufPreload = new byte[24];

                                                                                                                        // Every byte starts at zero; bytes 10 to 22 are
                                                                                                                        // never set, stay zero and are still covered by the
                                                                                                                        // checksum.
                                                                                                                        for (j=0;j<bufPreload.Length;j++) bufPreload[j]=0;

                                                                                                                        bufPreload[0]  = 27;   // ESC
                                                                                                                        bufPreload[1]  = 81;
                                                                                                                        bufPreload[2]  = 22;
                                                                                                                        bufPreload[3]  = 1;    // TOF Offset.

                                                                                                                        // Only Mono and CMYK ribbons produce a frame, each
                                                                                                                        // with its own cached heat: black for Mono and color
                                                                                                                        // for CMYK. TwoColor, ThreeColor, Missing and
                                                                                                                        // Invalid set bOk false, so no frame is built or
                                                                                                                        // sent.
                                                                                                                        if (RibbonType == RibbonModels.Mono) 
                                                                                                                        {
                                                                                                                                            bufPreload[4] = (byte)RibbonModels.Mono;   //Mono Ribbon
                                                                                                                                            bufPreload[5] = OverallBlackPrintHeat;
                                                                                                                        }
                                                                                                                        else if (RibbonType == RibbonModels.CMYK)
                                                                                                                        {
                                                                                                                                            bufPreload[4] = (byte)RibbonModels.CMYK;   //Full color.
                                                                                                                                            bufPreload[5] = OverallColorPrintHeat;
                                                                                                                        }
                                                                                                                        else // Invalid
                                                                                                                        {
                                                                                                                                            bOk = false;
                                                                                                                        }

                                                                                                                        if (bOk)
                                                                                                                        {
                                                                                                                                            bufPreload[6] = 0;   //Sensor cal off.
                                                                                                                                            // Month (1 to 12) and day (1 to 31) come from the
                                                                                                                                            // local clock. The year is formatted as its last two
                                                                                                                                            // digits and parsed back to a number from 0 to 99,
                                                                                                                                            // so it fits a byte.
                                                                                                                                            bufPreload[7] = (byte)DateTime.Now.Month;
                                                                                                                                            bufPreload[8] = (byte)DateTime.Now.Day;
                                                                                                                                            bufPreload[9] = Convert.ToByte(DateTime.Now.ToString("yy"));
                                                                                                                                            // The checksum covers bytes 0 to 22 and goes in byte
                                                                                                                                            // 23, wrapping modulo 256. The fixed bytes give 27 +
                                                                                                                                            // 81 + 22 + 1 = 131; a Mono ribbon (1) with heat 100
                                                                                                                                            // brings that to 232, and the three date bytes are
                                                                                                                                            // then added with wraparound past 255.
                                                                                                                                            bChk         = 0;

                                                      // Calculate checksum.
                                                      //
                                                      for (j = 0; j < bufPreload.Length-1; j++) 
                                                      {
                                                                                          bChk += bufPreload[j];
                                                      }
                                                      bufPreload[23] = bChk;

                                                      // Allocate unmanaged buffer for the command.
                                                      //
                                                      ptrPreload = Marshal.AllocCoTaskMem(24);
                                                      // The send takes a native pointer, so the frame is
                                                      // copied into CoTaskMem memory that the finally
                                                      // block releases.
                                                      Marshal.Copy(bufPreload, 0, ptrPreload, 24);

                                                      // Write command to printer.
                                                      //
                                                      bOk = _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrPreload, 24);
                              }
                              }
                              catch (Exception)
                              {
                                                  // An exception while building, copying or sending is
                                                  // reported as false, the same as a failed send.
                                                  bOk = false;
                              }
                              finally
                              {
                                                  // Frees the command buffer whether or not the send
                                                  // succeeded; nothing is allocated when no frame is sent.
                                                  Marshal.FreeCoTaskMem(ptrPreload);
                              }
      }
      else
      {
                              // No preload is attempted without a fresh status, since the frame
                              // depends on the ribbon type and heat just read.
                              bOk = false;
      }

                              return bOk;
    }
                              
                              /// <summary>
                              /// Reads the 128-byte status block and decodes it into the cached
                              /// properties, retrying after any failure. It makes nRetries + 1
                              /// attempts, sleeping timeBtwRetries milliseconds between them:
                              /// nRetries 2 tests 2, 1 and 0, and the third failure returns false.
                              /// After that final failure LastStatusValid is false but every
                              /// decoded property keeps its previous value.
                              /// </summary>
                              public bool         Refresh(uint nRetries, int timeBtwRetries)
    {
                              // The monitor is held for the whole loop, sleeps included, so a
                              // GetFlashChipInfo call on another thread waits until the refresh
                              // returns.
                              Monitor.Enter(this); 
                              byte[]              bufReturn;
                              int                 nReturned;

                            try
                            {
                              // In case we don't get a good status from the printer after all these retries,
                              // we'll use the last good status and return false later.
                              //
                              while (true)
                              {
                                                  try
                                                  {
                                                                      // A new buffer on each attempt means decoding never
                                                                      // sees bytes left from an earlier attempt.
                                                                      bufReturn = new byte[128];
                                                                      nReturned = 0;

                                                                      if (_printLabel.ReadBytesFromPrinter(_printLabel.Printer, bufReturn, 128, ref nReturned, "PRIMERA"))
                                                                      {
                                                                                            // A response counts only if it starts with ESC (27)
                                                                                            // and fills all 128 bytes; anything else falls
                                                                                            // through to the retry check like a failed read.
                                                                                            if (bufReturn[0] == 27 && nReturned == 128)
                                                                                            {
                                                                                                                  LastStatusValid = true;
                                                                                                                  // Record number, model and PGA version come from
                                                                                                                  // single bytes 5 to 7, and the OEM model from byte
                                                                                                                  // 32, all stored raw.
                                                                                                                  RecordNum       = bufReturn[5];
                                                                                                                  Model           = bufReturn[6];
                                                                                                                  PGAVersion      = bufReturn[7];
                                                                                                                  // The firmware version is the 16 ASCII bytes from 8
                                                                                                                  // to 23 and its checksum the 4 bytes from 24 to 27,
                                                                                                                  // both kept untrimmed.
                                                                                                                  FWVersion       = Encoding.ASCII.GetString(bufReturn, 8, 16);
                                                                                                                  FWChksum        = Encoding.ASCII.GetString(bufReturn, 24, 4);
                                                                                                                  OEMModel        = bufReturn[32];
                                                                                                                  // The error word is little-endian, low byte at 28
                                                                                                                  // and high byte at 29: bytes 0x08 and 0x01 give
                                                                                                                  // 0x0108. The raw word goes to ErrorBytes and the
                                                                                                                  // next call decodes it into SystemError.
                                                                                                                  ErrorBytes      = (ushort)(bufReturn[28] + (bufReturn[29]<<8));

                                                                                                                  ProcessErrorByte((ushort)(bufReturn[28] + (bufReturn[29]<<8)));

                                                                                                                  // Status byte 75 is read as an ASCII character
                                                                                                                  // rather than as a number.
                                                                                                                  if (bufReturn[75] == (byte)'B')
                                                                                                                  {
                                                                                                                                    SystemBusy = SPSystemStatus.Busy;
                                                                                                                  }
                                                                                                                  else if (bufReturn[75] == (byte)'X')
                                                                                                                  {
                                                                                                                                    SystemBusy = SPSystemStatus.PowerOff;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                                    SystemBusy = SPSystemStatus.Idle;
                                                                                                                  }

                                                                                                                  // Only a zero at byte 79 means ready; any other
                                                                                                                  // value is treated as busy.
                                                                                                                  if (bufReturn[79] == 0)
                                                                                                                  {
                                                                                                                                    PrintingStatus = SPPrintingStatus.PrinterReady;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                                    PrintingStatus = SPPrintingStatus.PrinterBusy;
                                                                                                                  }

                                                                                                                  if (bufReturn[76] == (byte)'C')
                                                                                                                  {
                                                                                                                                    CoverFlag = SPCoverFlag.Closed;
                                                                                                                  }
                                                                                                                  else if (bufReturn[76] == (byte)'O')
                                                                                                                  {
                                                                                                                                    CoverFlag = SPCoverFlag.Open;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                                    CoverFlag = SPCoverFlag.Unknown;
                                                                                                                  }

                                                                                                                  // MediaType is kept as the raw byte, unlike the
                                                                                                                  // ribbon byte below, which is mapped onto
                                                                                                                  // RibbonModels.
                                                                                                                  MediaType = bufReturn[58];

                                                                                                                  // Each known ribbon byte maps to its member, and
                                                                                                                  // 0xff maps to Missing; any other byte, 0 included,
                                                                                                                  // ends up as Invalid.
                                                                                                                  if (bufReturn[59] == (byte)RibbonModels.Mono)
                                                                                                                  {
                                                                                                                                    RibbonType = RibbonModels.Mono;
                                                                                                                  }
                                                                                                                  else if (bufReturn[59] == (byte)RibbonModels.TwoColor)
                                                                                                                  {
                                                                                                                                    RibbonType = RibbonModels.TwoColor;
                                                                                                                  }
                                                                                                                  else if (bufReturn[59] == (byte)RibbonModels.ThreeColor)
                                                                                                                  {
                                                                                                                                    RibbonType = RibbonModels.ThreeColor;
                                                                                                                  }
                                                                                                                  else if (bufReturn[59] == (byte)RibbonModels.CMYK)
                                                                                                                  {
                                                                                                                                     RibbonType = RibbonModels.CMYK;
                                                                                                                  }
                                                                                                                  else if (bufReturn[59] == (byte)RibbonModels.Missing)
                                                                                                                  {
                                                                                                                                    RibbonType = RibbonModels.Missing;
                                                                                                                  }
                                                                                                                  else // Unknown ribbon type.
                                                                                                                  {
                                                                                                                                    RibbonType = RibbonModels.Invalid;
                                                                                                                  }

                                                                                                                  // The output counts as full only when byte 33 equals
                                                                                                                  // 0x80 exactly, so 0x81 reads as not full.
                                                                                                                  if (bufReturn[33] == 0x80)
                                                                                                                  {
                                                                                                                                    SlideOutputFull = true;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                    SlideOutputFull = false;
                                                                                                                  }

                                                                                                                  // Both serials are reset before appending, otherwise
                                                                                                                  // each successful refresh would lengthen them. Each
                                                                                                                  // serial is 8 bytes written as 16 uppercase hex
                                                                                                                  // digits, the slide serial from bytes 61 to 68 and
                                                                                                                  // the ribbon serial from 100 to 107; bytes 0x0A then
                                                                                                                  // 0xFF start "0AFF".
                                                                                                                  SlideCartridgeSerial  = "";
                                                                                                                  RibbonSerial = "";

                                                                                                                  for (int i = 0; i < 8; i++) 
                                                                                                                  {
                                                                                                                                    SlideCartridgeSerial += bufReturn[61 + i].ToString("X2");
                                                                                                                  }

                                                                                                                  for (int i = 0; i < 8; i++) 
                                                                                                                  {
                                                                                                                                    RibbonSerial += bufReturn[100 + i].ToString("X2");
                                                                                                                  }
                                                                                                                  
                                                                                                                  // These counts are big-endian, unlike the error
                                                                                                                  // word. Bytes 69 = 0x01 and 70 = 0x2C give
                                                                                                                  // SlidesRemaining 300, the ribbon count takes 108 as
                                                                                                                  // the high byte and 109 as the low, and
                                                                                                                  // SlidesPrinted spans four bytes with 71 most
                                                                                                                  // significant and 74 least.
                                                                                                                  SlidesRemaining       = (ushort)(bufReturn[70] + (bufReturn[69] << 8));
                                                                                                                  RibbonRemaining       = (ushort)(bufReturn[109] + (bufReturn[108] << 8));
                                                                                                                  SlidesPrinted         = (uint)(bufReturn[74] + (bufReturn[73] << 8) + (bufReturn[72] << 16) + (bufReturn[71] << 24));

                                                                                                                  // Preload mode is true only when byte 57 equals
                                                                                                                  // exactly 1.
                                                                                                                  if (bufReturn[57] == 1)
                                                                                                                  {
                                                                                                                                    InPreloadMode = true;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                                    InPreloadMode = false;
                                                                                                                  }

                                                                                                                  // Offsets and heats are raw bytes 96 to 99. This is
                                                                                                                  // the only place these properties change, so values
                                                                                                                  // written by the Set methods show up here only after
                                                                                                                  // a later Refresh.
                                                                                                                  TOFOffset                       = bufReturn[96];
                                                                                                                  HorzOffset                      = bufReturn[97];
                                                                                                                  OverallBlackPrintHeat           = bufReturn[98];
                                                                                                                  OverallColorPrintHeat           = bufReturn[99];

                                                                                                                  // Any nonzero byte 110 marks the cartridge as
                                                                                                                  // removed.
                                                                                                                  if (bufReturn[110] == 0)
                                                                                                                  {
                                                                                                                                    CartridgeHasBeenRemoved         = false;
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                                    CartridgeHasBeenRemoved         = true;
                                                                                                                  }
                                                                                                                  // Leaves the loop after a full decode; the finally
                                                                                                                  // block still releases the lock before the true
                                                                                                                  // return.
                                                                                                                  break;
                                                                                            }
                                                                      }
                                                  }
                                                  catch (Exception)
                                                  {
                                                  }

                                                  // The post-decrement tests the value before it
                                                  // drops, so zero means this was the last allowed
                                                  // attempt; the unsigned wrap from 0 happens only on
                                                  // this returning path and its value is never used.
                                                  if (nRetries-- == 0)
                                                  {
                                                                      LastStatusValid = false;
                                                                      return false;
                                                  }

                                                  // Also reached after a swallowed exception, so
                                                  // exceptions and bad responses use the same retry
                                                  // delay.
                                                  Thread.Sleep(timeBtwRetries);
                        }
                            }
                            finally
                            {
                              // Released on both the true and the false return.
                              Monitor.Exit(this);
                            }

                              return true;
    }
                              
                              /// <summary>
                              /// Writes one byte at setup offset 12. The cached
                              /// OverallBlackPrintHeat keeps its last refreshed value until a later
                              /// Refresh.
                              /// </summary>
                              public bool         SetOverallBlackPrintHeat(byte bValue)
    {
                              return SendSystemSetupCmd(1, 12, bValue, 0);
    }
                              
                              /// <summary>
                              /// Same as the black heat write, but at setup offset 13; the cached
                              /// OverallColorPrintHeat is not updated here.
                              /// </summary>
                              public bool         SetOverallColorPrintHeat(byte bValue)
    {
                              return SendSystemSetupCmd(1, 13, bValue, 0);
    }
    
                              /// <summary>
                              /// Writes one byte at setup offset 10; no cached property changes
                              /// until the next Refresh.
                              /// </summary>
                              public bool         SetVertOffset(byte bValue)
    {
                              return SendSystemSetupCmd(1, 10, bValue, 0);
    }
    
                              /// <summary>
                              /// Writes one byte at setup offset 11; the cached HorzOffset keeps
                              /// its value until the next Refresh.
                              /// </summary>
                              public bool         SetHorzOffset(byte bValue)
    {
                              return SendSystemSetupCmd(1, 11, bValue, 0);
    }
                              
                              /// <summary>
                              /// Sends subcommand 11 with selector 0 in byte 3 and the value in
                              /// byte 4. The checksum is 27 + 4 + 11 = 42 plus bValue, wrapping at
                              /// 256, so bValue 5 gives 47.
                              /// </summary>
                              public bool         SetSlideType(byte bValue)
    {
                              bool                bOk;
                              IntPtr              ptrBuffer = IntPtr.Zero;

      try
      {
                              byte[] bufOut = new byte[8];

                              bufOut[0] = 27;      //  ESC
                              bufOut[1] = 4;       //  GI CMD
                              bufOut[2] = 11;
                              bufOut[3] = 0;
                              bufOut[4] = bValue;
                              bufOut[5] = 0;
                              bufOut[6] = 0;
                              byte bChk = 0x00;

                              for (int i = 0; i < bufOut.Length - 1; i++) bChk += bufOut[i];
                              bufOut[7] = bChk;

                              // Allocate unmanaged buffer for the command.
                              //
                              ptrBuffer = Marshal.AllocCoTaskMem(8);
                              Marshal.Copy(bufOut, 0, ptrBuffer, 8);

                              // Write command to printer.
                              //
                              bOk = _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrBuffer, 8);
      }
                              catch (Exception)
                              {
                                                  bOk = false;
                              }
                              finally
                              {
                                                  // Frees the command buffer whether or not the send
                                                  // succeeded.
                                                  Marshal.FreeCoTaskMem(ptrBuffer);
                              }


                              return bOk;
    }
    
                              /// <summary>
                              /// Uses the same subcommand 11 as SetSlideType but puts selector 1 in
                              /// byte 3 and the value in byte 5. The checksum is 43 plus bValue, so
                              /// 20 gives 63.
                              /// </summary>
                              public bool         SetSlideCount(byte bValue)
    {
                              bool                bOk;
                              IntPtr              ptrBuffer = IntPtr.Zero;

      try
      {
                              byte[] bufOut = new byte[8];

                              bufOut[0] = 27;      //  ESC
                              bufOut[1] = 4;       //  GI CMD
                              bufOut[2] = 11;
                              bufOut[3] = 1;
                              bufOut[4] = 0;
                              bufOut[5] = bValue;
                              bufOut[6] = 0;
                              byte bChk = 0x00;

                              for (int i = 0; i < bufOut.Length - 1; i++) bChk += bufOut[i];
                              bufOut[7] = bChk;

                              // Allocate unmanaged buffer for the command.
                              //
                              ptrBuffer = Marshal.AllocCoTaskMem(8);
                              Marshal.Copy(bufOut, 0, ptrBuffer, 8);

                              // Write command to printer.
                              //
                              bOk = _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrBuffer, 8);
      }
                              catch (Exception)
                              {
                                                  bOk = false;
                              }
                              finally
                              {
                                                  // Frees the command buffer whether or not the send
                                                  // succeeded.
                                                  Marshal.FreeCoTaskMem(ptrBuffer);
                              }


                              return bOk;
    }

    /// <summary>
    /// A fixed frame with subcommand 21 and no arguments, so its checksum is always 27 + 4 + 21 =
    /// 52. Cached properties keep their values until a Refresh reads the printer again.
    /// </summary>
    public                      bool                RestoreFacDefaults()
    {
                              bool                bOk;
                              IntPtr              ptrBuffer = IntPtr.Zero;

      try
      {
                              byte[] bufOut = new byte[8];

                              bufOut[0] = 27;      //  ESC
                              bufOut[1] = 4;       //  GI CMD
                              bufOut[2] = 21;
                              bufOut[3] = 0;
                              bufOut[4] = 0;
                              bufOut[5] = 0;
                              bufOut[6] = 0;
                              byte bChk = 0x00;

                              for (int i = 0; i < bufOut.Length - 1; i++) bChk += bufOut[i];
                              bufOut[7] = bChk;

                              // Allocate unmanaged buffer for the command.
                              //
                              ptrBuffer = Marshal.AllocCoTaskMem(8);
                              Marshal.Copy(bufOut, 0, ptrBuffer, 8);

                              // Write command to printer.
                              //
                              bOk = _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrBuffer, 8);
      }
                              catch (Exception)
                              {
                                                  bOk = false;
                              }
                              finally
                              {
                                                  // Frees the command buffer whether or not the send
                                                  // succeeded.
                                                  Marshal.FreeCoTaskMem(ptrBuffer);
                              }


                              return bOk;
    }

    /// <summary>
    /// A fixed frame with subcommand 5 and no arguments, so its checksum is always 27 + 4 + 5 = 36.
    /// Nothing cached is cleared or marked invalid here.
    /// </summary>
    public                      bool                SendReset()
    {
                              bool                bOk;
                              IntPtr              ptrBuffer = IntPtr.Zero;

      try
      {
                              byte[] bufOut = new byte[8];

                              bufOut[0] = 27;      //  ESC
                              bufOut[1] = 4;       //  GI CMD
                              bufOut[2] = 5;
                              bufOut[3] = 0;
                              bufOut[4] = 0;
                              bufOut[5] = 0;
                              bufOut[6] = 0;
                              byte bChk = 0x00;

                              for (int i = 0; i < bufOut.Length - 1; i++) bChk += bufOut[i];
                              bufOut[7] = bChk;

                              // Allocate unmanaged buffer for the command.
                              //
                              ptrBuffer = Marshal.AllocCoTaskMem(8);
                              Marshal.Copy(bufOut, 0, ptrBuffer, 8);

                              // Write command to printer.
                              //
                              bOk = _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrBuffer, 8);
      }
                              catch (Exception)
                              {
                                                  bOk = false;
                              }
                              finally
                              {
                                                  // Frees the command buffer whether or not the send
                                                  // succeeded.
                                                  Marshal.FreeCoTaskMem(ptrBuffer);
                              }


                              return bOk;
    }
                              /// <summary>
                              /// Shared builder for the setup writes: subcommand 0, the setup
                              /// offset in byte 3, the byte count in byte 4 and up to two data
                              /// bytes. Every caller here passes nBytes 1 and b2 0. Example:
                              /// SetOverallBlackPrintHeat(100) sends 27, 4, 0, 12, 1, 100, 0 with
                              /// checksum 144.
                              /// </summary>
                              private bool        SendSystemSetupCmd(byte nBytes, byte offset, byte b1, byte b2)
    {
                              bool                bOk;
                              IntPtr              ptrBuffer = IntPtr.Zero;

      try
      {
                              byte[] bufOut = new byte[8];

                              bufOut[0] = 27;      //  ESC
                              bufOut[1] = 4;       //  GI CMD
                              bufOut[2] = 0;
                              bufOut[3] = offset;
                              bufOut[4] = nBytes;
                              bufOut[5] = b1;
                              bufOut[6] = b2;
                              byte bChk = 0x00;

                              for (int i = 0; i < bufOut.Length - 1; i++) bChk += bufOut[i];
                              bufOut[7] = bChk;

                              // Allocate unmanaged buffer for the command.
                              //
                              ptrBuffer = Marshal.AllocCoTaskMem(8);
                              Marshal.Copy(bufOut, 0, ptrBuffer, 8);

                              // Write command to printer.
                              //
                              bOk = _printLabel.SendBytesToPrinter(_printLabel.Printer, ptrBuffer, 8);
      }
                              catch (Exception)
                              {
                                                  // An exception returns false without any retry;
                                                  // unlike Refresh, the setup commands make exactly
                                                  // one attempt.
                                                  bOk = false;
                              }
                              finally
                              {
                                                  // Frees the command buffer whether or not the send
                                                  // succeeded.
                                                  Marshal.FreeCoTaskMem(ptrBuffer);
                              }


                              return bOk;
    }
                              /// <summary>
                              /// Set true by each successful Refresh and false when its retries run
                              /// out; ToString uses it to choose between the full report and the
                              /// not-connected line.
                              /// </summary>
                              private bool        LastStatusValid { get; set; }
                              /// <summary>
                              /// Written by SetPrinter together with the PrintLabel's copy; the
                              /// sends and reads in this class read the PrintLabel's copy instead.
                              /// </summary>
                              private string      Printer { get; set; }
    /// <summary>
    /// True only when status byte 57 was exactly 1 at the last successful Refresh.
    /// </summary>
    public                      bool                InPreloadMode { get; private set; }
                              public byte RecordNum { get; private set; }
                              public byte Model { get; private set; }
                              public byte OEMModel { get; private set; }
                              public byte PGAVersion { get; private set; }
                              public string FWVersion { get; private set; }
    public                      string              FWChksum { get; private set; }
                              public SPPrintingStatus PrintingStatus { get; private set; }
    /// <summary>
    /// An ArrayList of SPSystemErrors values that each successful Refresh clears and refills in
    /// place. Callers get the same list object, so a caller holding it sees it change on the next
    /// refresh.
    /// </summary>
    public                      ArrayList           SystemError { get; private set; }
                              public SPSystemStatus SystemBusy { get; private set; }
                              public SPCoverFlag CoverFlag { get; private set; }
    public                      byte                MediaType { get; private set; }
    public                      RibbonModels        RibbonType { get; private set; }
    public                      ushort              RibbonRemaining { get; private set; }
    public                      string              SlideCartridgeSerial { get; private set; }

    public                      string              RibbonSerial { get; private set; }

    public                      ushort              SlidesRemaining { get; private set; }

    public                      uint                SlidesPrinted { get; private set; }

    /// <summary>
    /// The raw error word from bytes 28 and 29, kept next to its decoded form in SystemError.
    /// </summary>
    public                      ushort              ErrorBytes { get; private set; }
    public                      bool                SlideOutputFull { get; private set; }
    public                      bool                CartridgeHasBeenRemoved { get; private set; }

    public                      byte                TOFOffset { get; private set; }
    public                      byte                HorzOffset { get; private set; }
    public                      byte                OverallColorPrintHeat { get; private set; }
    public                      byte                OverallBlackPrintHeat { get; private set; }

    /// <summary>
    /// The only channel to the device: every frame goes out through its send method and every
    /// response comes in through its read method.
    /// </summary>
    private                     readonly PrintLabel _printLabel;

    public const byte           SlideMediaMissing   = 255;
    public const byte           SlideMediaInvalid   = 254;

    /// <summary>
    /// Backing field written by the SlidePercentRemaining getter on each read, so its value
    /// reflects the last get.
    /// </summary>
    private                     int                 _slidePercentRemaining;
    /// <summary>
    /// Backing field written by the RibbonPercentRemaining getter on each read, so its value
    /// reflects the last get.
    /// </summary>
    private                     int                 _ribbonPercentRemaining;

                              /// <summary>
                              /// Created during type initialization and never replaced, which is
                              /// why Instance always returns this one object.
                              /// </summary>
                              private static readonly SlidePrinter instance = new SlidePrinter();
  }
}
