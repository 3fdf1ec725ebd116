namespace PrintDriverIntegration
{
  partial class Form1
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelPrinter = new System.Windows.Forms.Label();
      this.comboBoxPrinter = new System.Windows.Forms.ComboBox();
      this.buttonRefresh = new System.Windows.Forms.Button();
      this.textBoxStatus = new System.Windows.Forms.TextBox();
      this.labelRibbonPercent = new System.Windows.Forms.Label();
      this.labelSlidePercent = new System.Windows.Forms.Label();
      this.buttonPrintImage = new System.Windows.Forms.Button();
      this.buttonPreloadSlide = new System.Windows.Forms.Button();
      this.labelBlackHeat = new System.Windows.Forms.Label();
      this.numericUpDownBlackHeat = new System.Windows.Forms.NumericUpDown();
      this.buttonSetBlackHeat = new System.Windows.Forms.Button();
      this.labelColorHeat = new System.Windows.Forms.Label();
      this.numericUpDownColorHeat = new System.Windows.Forms.NumericUpDown();
      this.buttonSetColorHeat = new System.Windows.Forms.Button();
      this.labelVertOffset = new System.Windows.Forms.Label();
      this.numericUpDownVertOffset = new System.Windows.Forms.NumericUpDown();
      this.buttonSetVertOffset = new System.Windows.Forms.Button();
      this.labelHorzOffset = new System.Windows.Forms.Label();
      this.numericUpDownHorzOffset = new System.Windows.Forms.NumericUpDown();
      this.buttonSetHorzOffset = new System.Windows.Forms.Button();
      this.labelSlideType = new System.Windows.Forms.Label();
      this.numericUpDownSlideType = new System.Windows.Forms.NumericUpDown();
      this.buttonSetSlideType = new System.Windows.Forms.Button();
      this.labelSlideCount = new System.Windows.Forms.Label();
      this.numericUpDownSlideCount = new System.Windows.Forms.NumericUpDown();
      this.buttonSetSlideCount = new System.Windows.Forms.Button();
      this.buttonRestoreFacDefaults = new System.Windows.Forms.Button();
      this.buttonSendReset = new System.Windows.Forms.Button();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlackHeat)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownColorHeat)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVertOffset)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHorzOffset)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSlideType)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSlideCount)).BeginInit();
      this.SuspendLayout();
      // 
      // labelPrinter
      // 
      this.labelPrinter.AutoSize = true;
      this.labelPrinter.Location = new System.Drawing.Point(12, 15);
      this.labelPrinter.Name = "labelPrinter";
      this.labelPrinter.Size = new System.Drawing.Size(40, 13);
      this.labelPrinter.TabIndex = 0;
      this.labelPrinter.Text = "Printer:";
      // 
      // comboBoxPrinter
      // 
      this.comboBoxPrinter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxPrinter.FormattingEnabled = true;
      this.comboBoxPrinter.Location = new System.Drawing.Point(70, 12);
      this.comboBoxPrinter.Name = "comboBoxPrinter";
      this.comboBoxPrinter.Size = new System.Drawing.Size(300, 21);
      this.comboBoxPrinter.TabIndex = 1;
      this.comboBoxPrinter.SelectedIndexChanged += new System.EventHandler(this.comboBoxPrinter_SelectedIndexChanged);
      // 
      // buttonRefresh
      // 
      this.buttonRefresh.Location = new System.Drawing.Point(12, 45);
      this.buttonRefresh.Name = "buttonRefresh";
      this.buttonRefresh.Size = new System.Drawing.Size(100, 23);
      this.buttonRefresh.TabIndex = 2;
      this.buttonRefresh.Text = "Refresh";
      this.buttonRefresh.UseVisualStyleBackColor = true;
      this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
      // 
      // textBoxStatus
      // 
      this.textBoxStatus.Location = new System.Drawing.Point(12, 75);
      this.textBoxStatus.Multiline = true;
      this.textBoxStatus.Name = "textBoxStatus";
      this.textBoxStatus.ReadOnly = true;
      this.textBoxStatus.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxStatus.Size = new System.Drawing.Size(358, 400);
      this.textBoxStatus.TabIndex = 3;
      // 
      // labelRibbonPercent
      // 
      this.labelRibbonPercent.AutoSize = true;
      this.labelRibbonPercent.Location = new System.Drawing.Point(12, 485);
      this.labelRibbonPercent.Name = "labelRibbonPercent";
      this.labelRibbonPercent.Size = new System.Drawing.Size(96, 13);
      this.labelRibbonPercent.TabIndex = 4;
      this.labelRibbonPercent.Text = "Ribbon remaining:";
      // 
      // labelSlidePercent
      // 
      this.labelSlidePercent.AutoSize = true;
      this.labelSlidePercent.Location = new System.Drawing.Point(200, 485);
      this.labelSlidePercent.Name = "labelSlidePercent";
      this.labelSlidePercent.Size = new System.Drawing.Size(91, 13);
      this.labelSlidePercent.TabIndex = 5;
      this.labelSlidePercent.Text = "Slides remaining:";
      // 
      // buttonPrintImage
      // 
      this.buttonPrintImage.Location = new System.Drawing.Point(390, 12);
      this.buttonPrintImage.Name = "buttonPrintImage";
      this.buttonPrintImage.Size = new System.Drawing.Size(210, 23);
      this.buttonPrintImage.TabIndex = 6;
      this.buttonPrintImage.Text = "Print Image...";
      this.buttonPrintImage.UseVisualStyleBackColor = true;
      this.buttonPrintImage.Click += new System.EventHandler(this.buttonPrintImage_Click);
      // 
      // buttonPreloadSlide
      // 
      this.buttonPreloadSlide.Location = new System.Drawing.Point(390, 45);
      this.buttonPreloadSlide.Name = "buttonPreloadSlide";
      this.buttonPreloadSlide.Size = new System.Drawing.Size(210, 23);
      this.buttonPreloadSlide.TabIndex = 7;
      this.buttonPreloadSlide.Text = "Preload Slide";
      this.buttonPreloadSlide.UseVisualStyleBackColor = true;
      this.buttonPreloadSlide.Click += new System.EventHandler(this.buttonPreloadSlide_Click);
      // 
      // labelBlackHeat
      // 
      this.labelBlackHeat.AutoSize = true;
      this.labelBlackHeat.Location = new System.Drawing.Point(390, 88);
      this.labelBlackHeat.Name = "labelBlackHeat";
      this.labelBlackHeat.Size = new System.Drawing.Size(60, 13);
      this.labelBlackHeat.TabIndex = 8;
      this.labelBlackHeat.Text = "Black heat:";
      // 
      // numericUpDownBlackHeat
      // 
      this.numericUpDownBlackHeat.Location = new System.Drawing.Point(490, 85);
      this.numericUpDownBlackHeat.Maximum = new decimal(new int[] {
      255,
      0,
      0,
      0});
      this.numericUpDownBlackHeat.Name = "numericUpDownBlackHeat";
      this.numericUpDownBlackHeat.Size = new System.Drawing.Size(60, 20);
      this.numericUpDownBlackHeat.TabIndex = 9;
      // 
      // buttonSetBlackHeat
      // 
      this.buttonSetBlackHeat.Location = new System.Drawing.Point(555, 84);
      this.buttonSetBlackHeat.Name = "buttonSetBlackHeat";
      this.buttonSetBlackHeat.Size = new System.Drawing.Size(45, 23);
      this.buttonSetBlackHeat.TabIndex = 10;
      this.buttonSetBlackHeat.Text = "Set";
      this.buttonSetBlackHeat.UseVisualStyleBackColor = true;
      this.buttonSetBlackHeat.Click += new System.EventHandler(this.buttonSetBlackHeat_Click);
      // 
      // labelColorHeat
      // 
      this.labelColorHeat.AutoSize = true;
      this.labelColorHeat.Location = new System.Drawing.Point(390, 118);
      this.labelColorHeat.Name = "labelColorHeat";
      this.labelColorHeat.Size = new System.Drawing.Size(60, 13);
      this.labelColorHeat.TabIndex = 11;
      this.labelColorHeat.Text = "Color heat:";
      // 
      // numericUpDownColorHeat
      // 
      this.numericUpDownColorHeat.Location = new System.Drawing.Point(490, 115);
      this.numericUpDownColorHeat.Maximum = new decimal(new int[] {
      255,
      0,
      0,
      0});
      this.numericUpDownColorHeat.Name = "numericUpDownColorHeat";
      this.numericUpDownColorHeat.Size = new System.Drawing.Size(60, 20);
      this.numericUpDownColorHeat.TabIndex = 12;
      // 
      // buttonSetColorHeat
      // 
      this.buttonSetColorHeat.Location = new System.Drawing.Point(555, 114);
      this.buttonSetColorHeat.Name = "buttonSetColorHeat";
      this.buttonSetColorHeat.Size = new System.Drawing.Size(45, 23);
      this.buttonSetColorHeat.TabIndex = 13;
      this.buttonSetColorHeat.Text = "Set";
      this.buttonSetColorHeat.UseVisualStyleBackColor = true;
      this.buttonSetColorHeat.Click += new System.EventHandler(this.buttonSetColorHeat_Click);
      // 
      // labelVertOffset
      // 
      this.labelVertOffset.AutoSize = true;
      this.labelVertOffset.Location = new System.Drawing.Point(390, 148);
      this.labelVertOffset.Name = "labelVertOffset";
      this.labelVertOffset.Size = new System.Drawing.Size(60, 13);
      this.labelVertOffset.TabIndex = 14;
      this.labelVertOffset.Text = "Vert offset:";
      // 
      // numericUpDownVertOffset
      // 
      this.numericUpDownVertOffset.Location = new System.Drawing.Point(490, 145);
      this.numericUpDownVertOffset.Maximum = new decimal(new int[] {
      255,
      0,
      0,
      0});
      this.numericUpDownVertOffset.Name = "numericUpDownVertOffset";
      this.numericUpDownVertOffset.Size = new System.Drawing.Size(60, 20);
      this.numericUpDownVertOffset.TabIndex = 15;
      // 
      // buttonSetVertOffset
      // 
      this.buttonSetVertOffset.Location = new System.Drawing.Point(555, 144);
      this.buttonSetVertOffset.Name = "buttonSetVertOffset";
      this.buttonSetVertOffset.Size = new System.Drawing.Size(45, 23);
      this.buttonSetVertOffset.TabIndex = 16;
      this.buttonSetVertOffset.Text = "Set";
      this.buttonSetVertOffset.UseVisualStyleBackColor = true;
      this.buttonSetVertOffset.Click += new System.EventHandler(this.buttonSetVertOffset_Click);
      // 
      // labelHorzOffset
      // 
      this.labelHorzOffset.AutoSize = true;
      this.labelHorzOffset.Location = new System.Drawing.Point(390, 178);
      this.labelHorzOffset.Name = "labelHorzOffset";
      this.labelHorzOffset.Size = new System.Drawing.Size(60, 13);
      this.labelHorzOffset.TabIndex = 17;
      this.labelHorzOffset.Text = "Horz offset:";
      // 
      // numericUpDownHorzOffset
      // 
      this.numericUpDownHorzOffset.Location = new System.Drawing.Point(490, 175);
      this.numericUpDownHorzOffset.Maximum = new decimal(new int[] {
      255,
      0,
      0,
      0});
      this.numericUpDownHorzOffset.Name = "numericUpDownHorzOffset";
      this.numericUpDownHorzOffset.Size = new System.Drawing.Size(60, 20);
      this.numericUpDownHorzOffset.TabIndex = 18;
      // 
      // buttonSetHorzOffset
      // 
      this.buttonSetHorzOffset.Location = new System.Drawing.Point(555, 174);
      this.buttonSetHorzOffset.Name = "buttonSetHorzOffset";
      this.buttonSetHorzOffset.Size = new System.Drawing.Size(45, 23);
      this.buttonSetHorzOffset.TabIndex = 19;
      this.buttonSetHorzOffset.Text = "Set";
      this.buttonSetHorzOffset.UseVisualStyleBackColor = true;
      this.buttonSetHorzOffset.Click += new System.EventHandler(this.buttonSetHorzOffset_Click);
      // 
      // labelSlideType
      // 
      this.labelSlideType.AutoSize = true;
      this.labelSlideType.Location = new System.Drawing.Point(390, 208);
      this.labelSlideType.Name = "labelSlideType";
      this.labelSlideType.Size = new System.Drawing.Size(60, 13);
      this.labelSlideType.TabIndex = 20;
      this.labelSlideType.Text = "Slide type:";
      // 
      // numericUpDownSlideType
      // 
      this.numericUpDownSlideType.Location = new System.Drawing.Point(490, 205);
      this.numericUpDownSlideType.Maximum = new decimal(new int[] {
      255,
      0,
      0,
      0});
      this.numericUpDownSlideType.Name = "numericUpDownSlideType";
      this.numericUpDownSlideType.Size = new System.Drawing.Size(60, 20);
      this.numericUpDownSlideType.TabIndex = 21;
      // 
      // buttonSetSlideType
      // 
      this.buttonSetSlideType.Location = new System.Drawing.Point(555, 204);
      this.buttonSetSlideType.Name = "buttonSetSlideType";
      this.buttonSetSlideType.Size = new System.Drawing.Size(45, 23);
      this.buttonSetSlideType.TabIndex = 22;
      this.buttonSetSlideType.Text = "Set";
      this.buttonSetSlideType.UseVisualStyleBackColor = true;
      this.buttonSetSlideType.Click += new System.EventHandler(this.buttonSetSlideType_Click);
      // 
      // labelSlideCount
      // 
      this.labelSlideCount.AutoSize = true;
      this.labelSlideCount.Location = new System.Drawing.Point(390, 238);
      this.labelSlideCount.Name = "labelSlideCount";
      this.labelSlideCount.Size = new System.Drawing.Size(60, 13);
      this.labelSlideCount.TabIndex = 23;
      this.labelSlideCount.Text = "Slide count:";
      // 
      // numericUpDownSlideCount
      // 
      this.numericUpDownSlideCount.Location = new System.Drawing.Point(490, 235);
      this.numericUpDownSlideCount.Maximum = new decimal(new int[] {
      255,
      0,
      0,
      0});
      this.numericUpDownSlideCount.Name = "numericUpDownSlideCount";
      this.numericUpDownSlideCount.Size = new System.Drawing.Size(60, 20);
      this.numericUpDownSlideCount.TabIndex = 24;
      // 
      // buttonSetSlideCount
      // 
      this.buttonSetSlideCount.Location = new System.Drawing.Point(555, 234);
      this.buttonSetSlideCount.Name = "buttonSetSlideCount";
      this.buttonSetSlideCount.Size = new System.Drawing.Size(45, 23);
      this.buttonSetSlideCount.TabIndex = 25;
      this.buttonSetSlideCount.Text = "Set";
      this.buttonSetSlideCount.UseVisualStyleBackColor = true;
      this.buttonSetSlideCount.Click += new System.EventHandler(this.buttonSetSlideCount_Click);
      // 
      // buttonRestoreFacDefaults
      // 
      this.buttonRestoreFacDefaults.Location = new System.Drawing.Point(390, 275);
      this.buttonRestoreFacDefaults.Name = "buttonRestoreFacDefaults";
      this.buttonRestoreFacDefaults.Size = new System.Drawing.Size(210, 23);
      this.buttonRestoreFacDefaults.TabIndex = 26;
      this.buttonRestoreFacDefaults.Text = "Restore Factory Defaults";
      this.buttonRestoreFacDefaults.UseVisualStyleBackColor = true;
      this.buttonRestoreFacDefaults.Click += new System.EventHandler(this.buttonRestoreFacDefaults_Click);
      // 
      // buttonSendReset
      // 
      this.buttonSendReset.Location = new System.Drawing.Point(390, 308);
      this.buttonSendReset.Name = "buttonSendReset";
      this.buttonSendReset.Size = new System.Drawing.Size(210, 23);
      this.buttonSendReset.TabIndex = 27;
      this.buttonSendReset.Text = "Reset Printer";
      this.buttonSendReset.UseVisualStyleBackColor = true;
      this.buttonSendReset.Click += new System.EventHandler(this.buttonSendReset_Click);
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.Filter = "Image files|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All files|*.*";
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(614, 510);
      this.Controls.Add(this.buttonSendReset);
      this.Controls.Add(this.buttonRestoreFacDefaults);
      this.Controls.Add(this.buttonSetSlideCount);
      this.Controls.Add(this.numericUpDownSlideCount);
      this.Controls.Add(this.labelSlideCount);
      this.Controls.Add(this.buttonSetSlideType);
      this.Controls.Add(this.numericUpDownSlideType);
      this.Controls.Add(this.labelSlideType);
      this.Controls.Add(this.buttonSetHorzOffset);
      this.Controls.Add(this.numericUpDownHorzOffset);
      this.Controls.Add(this.labelHorzOffset);
      this.Controls.Add(this.buttonSetVertOffset);
      this.Controls.Add(this.numericUpDownVertOffset);
      this.Controls.Add(this.labelVertOffset);
      this.Controls.Add(this.buttonSetColorHeat);
      this.Controls.Add(this.numericUpDownColorHeat);
      this.Controls.Add(this.labelColorHeat);
      this.Controls.Add(this.buttonSetBlackHeat);
      this.Controls.Add(this.numericUpDownBlackHeat);
      this.Controls.Add(this.labelBlackHeat);
      this.Controls.Add(this.buttonPreloadSlide);
      this.Controls.Add(this.buttonPrintImage);
      this.Controls.Add(this.labelSlidePercent);
      this.Controls.Add(this.labelRibbonPercent);
      this.Controls.Add(this.textBoxStatus);
      this.Controls.Add(this.buttonRefresh);
      this.Controls.Add(this.comboBoxPrinter);
      this.Controls.Add(this.labelPrinter);
      this.Name = "Form1";
      this.Text = "Slide Printer";
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownBlackHeat)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownColorHeat)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownVertOffset)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownHorzOffset)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSlideType)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSlideCount)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label labelPrinter;
    private System.Windows.Forms.ComboBox comboBoxPrinter;
    private System.Windows.Forms.Button buttonRefresh;
    private System.Windows.Forms.TextBox textBoxStatus;
    private System.Windows.Forms.Label labelRibbonPercent;
    private System.Windows.Forms.Label labelSlidePercent;
    private System.Windows.Forms.Button buttonPrintImage;
    private System.Windows.Forms.Button buttonPreloadSlide;
    private System.Windows.Forms.Label labelBlackHeat;
    private System.Windows.Forms.NumericUpDown numericUpDownBlackHeat;
    private System.Windows.Forms.Button buttonSetBlackHeat;
    private System.Windows.Forms.Label labelColorHeat;
    private System.Windows.Forms.NumericUpDown numericUpDownColorHeat;
    private System.Windows.Forms.Button buttonSetColorHeat;
    private System.Windows.Forms.Label labelVertOffset;
    private System.Windows.Forms.NumericUpDown numericUpDownVertOffset;
    private System.Windows.Forms.Button buttonSetVertOffset;
    private System.Windows.Forms.Label labelHorzOffset;
    private System.Windows.Forms.NumericUpDown numericUpDownHorzOffset;
    private System.Windows.Forms.Button buttonSetHorzOffset;
    private System.Windows.Forms.Label labelSlideType;
    private System.Windows.Forms.NumericUpDown numericUpDownSlideType;
    private System.Windows.Forms.Button buttonSetSlideType;
    private System.Windows.Forms.Label labelSlideCount;
    private System.Windows.Forms.NumericUpDown numericUpDownSlideCount;
    private System.Windows.Forms.Button buttonSetSlideCount;
    private System.Windows.Forms.Button buttonRestoreFacDefaults;
    private System.Windows.Forms.Button buttonSendReset;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
  }
}
