/*
 * Lists the installed printers, hands the chosen name to the shared SlidePrinter.Instance, and
 * turns each button click into one job on it. Setup buttons pass their numeric box's value as a
 * byte. Refresh also redraws the status text and both percentage labels from what the printer
 * object last read. Every job's outcome goes through ShowResult, so only failures interrupt the
 * user.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PrintDriverIntegration
{
  /// <summary>
  /// Main window: chooses the printer and runs each job of SlidePrinter.Instance on it.
  /// </summary>
  public partial class Form1 : Form
  {
    public Form1()
    {
      InitializeComponent();

      // Nothing reaches a printer until one of these is chosen.
      foreach (string printer in PrinterSettings.InstalledPrinters)
      {
        comboBoxPrinter.Items.Add(printer);
      }
    }

    /// <summary>
    /// Says in a message box that a job failed; a job that succeeds shows nothing.
    /// </summary>
    private void ShowResult(bool bOk, string job)
    {
      if (!bOk)
      {
        MessageBox.Show(this, job + " failed.", Text);
      }
    }

    private void comboBoxPrinter_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The list is DropDownList style and is filled only with printer names, so the selected item
      // is one of those name strings.
      SlidePrinter.Instance.SetPrinter((string)comboBoxPrinter.SelectedItem);
    }

    private void buttonRefresh_Click(object sender, EventArgs e)
    {
      bool bOk = SlidePrinter.Instance.Refresh(2, 30);

      // A failed read shows NOT CONNECTED here and leaves the percentages as last read.
      textBoxStatus.Text = SlidePrinter.Instance.ToString();
      labelRibbonPercent.Text = "Ribbon remaining: " + SlidePrinter.Instance.RibbonPercentRemaining + "%";
      labelSlidePercent.Text = "Slides remaining: " + SlidePrinter.Instance.SlidePercentRemaining + "%";
      // The message box comes after the text and labels are updated, so the new status is already
      // shown behind it.
      ShowResult(bOk, "Refresh");
    }

    private void buttonPrintImage_Click(object sender, EventArgs e)
    {
      // Cancelling the dialog prints nothing and shows no message.
      if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
      {
        ShowResult(SlidePrinter.Instance.PrintImageFile(openFileDialog1.FileName), "Print Image");
      }
    }

    private void buttonPreloadSlide_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.PreloadSlide(), "Preload Slide");
    }

    private void buttonSetBlackHeat_Click(object sender, EventArgs e)
    {
      // The box allows 0 to 255 with no decimals, so the cast to byte keeps the value as shown;
      // 250 is sent as 250. The other Set handlers below work the same way on their own boxes.
      ShowResult(SlidePrinter.Instance.SetOverallBlackPrintHeat((byte)numericUpDownBlackHeat.Value), "Set black heat");
    }

    private void buttonSetColorHeat_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.SetOverallColorPrintHeat((byte)numericUpDownColorHeat.Value), "Set color heat");
    }

    private void buttonSetVertOffset_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.SetVertOffset((byte)numericUpDownVertOffset.Value), "Set vert offset");
    }

    private void buttonSetHorzOffset_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.SetHorzOffset((byte)numericUpDownHorzOffset.Value), "Set horz offset");
    }

    private void buttonSetSlideType_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.SetSlideType((byte)numericUpDownSlideType.Value), "Set slide type");
    }

    private void buttonSetSlideCount_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.SetSlideCount((byte)numericUpDownSlideCount.Value), "Set slide count");
    }

    private void buttonRestoreFacDefaults_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.RestoreFacDefaults(), "Restore Factory Defaults");
    }

    private void buttonSendReset_Click(object sender, EventArgs e)
    {
      ShowResult(SlidePrinter.Instance.SendReset(), "Reset Printer");
    }
  }
}
