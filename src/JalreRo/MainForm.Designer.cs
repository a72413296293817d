namespace JalreRo
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.updateFpgaBtn = new System.Windows.Forms.Button();
            this.updateFirmwareBtn = new System.Windows.Forms.Button();
            this.exitBtn = new System.Windows.Forms.Button();
            this.fmRevLO = new System.Windows.Forms.Label();
            this.fpgaRevLO = new System.Windows.Forms.Label();
            this.fmRevVal = new System.Windows.Forms.Label();
            this.fpgaRevVal = new System.Windows.Forms.Label();
            this.slotLO = new System.Windows.Forms.Label();
            this.slotNumVal = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.Color.White;
            this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.richTextBox1.Location = new System.Drawing.Point(22, 79);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(509, 120);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = resources.GetString("richTextBox1.Text");
            // 
            // updateFpgaBtn
            // 
            this.updateFpgaBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.updateFpgaBtn.Location = new System.Drawing.Point(89, 252);
            this.updateFpgaBtn.Name = "updateFpgaBtn";
            this.updateFpgaBtn.Size = new System.Drawing.Size(114, 54);
            this.updateFpgaBtn.TabIndex = 1;
            this.updateFpgaBtn.Text = "Update FPGA";
            this.updateFpgaBtn.UseVisualStyleBackColor = true;
            this.updateFpgaBtn.Click += new System.EventHandler(this.updateFpgaBtn_Click);
            // 
            // updateFirmwareBtn
            // 
            this.updateFirmwareBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.updateFirmwareBtn.Location = new System.Drawing.Point(230, 252);
            this.updateFirmwareBtn.Name = "updateFirmwareBtn";
            this.updateFirmwareBtn.Size = new System.Drawing.Size(103, 54);
            this.updateFirmwareBtn.TabIndex = 2;
            this.updateFirmwareBtn.Text = "Update Firmware";
            this.updateFirmwareBtn.UseVisualStyleBackColor = true;
            this.updateFirmwareBtn.Click += new System.EventHandler(this.updateFirmwareBtn_Click);
            // 
            // exitBtn
            // 
            this.exitBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.exitBtn.Location = new System.Drawing.Point(361, 252);
            this.exitBtn.Name = "exitBtn";
            this.exitBtn.Size = new System.Drawing.Size(108, 54);
            this.exitBtn.TabIndex = 3;
            this.exitBtn.Text = "Exit";
            this.exitBtn.UseVisualStyleBackColor = true;
            this.exitBtn.Click += new System.EventHandler(this.exitBtn_Click);
            // 
            // fmRevLO
            // 
            this.fmRevLO.AutoSize = true;
            this.fmRevLO.BackColor = System.Drawing.Color.Transparent;
            this.fmRevLO.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fmRevLO.ForeColor = System.Drawing.Color.Blue;
            this.fmRevLO.Location = new System.Drawing.Point(28, 209);
            this.fmRevLO.Name = "fmRevLO";
            this.fmRevLO.Size = new System.Drawing.Size(75, 13);
            this.fmRevLO.TabIndex = 4;
            this.fmRevLO.Text = "Firmware Rev:";
            // 
            // fpgaRevLO
            // 
            this.fpgaRevLO.AutoSize = true;
            this.fpgaRevLO.BackColor = System.Drawing.Color.Transparent;
            this.fpgaRevLO.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fpgaRevLO.ForeColor = System.Drawing.Color.Blue;
            this.fpgaRevLO.Location = new System.Drawing.Point(28, 231);
            this.fpgaRevLO.Name = "fpgaRevLO";
            this.fpgaRevLO.Size = new System.Drawing.Size(61, 13);
            this.fpgaRevLO.TabIndex = 5;
            this.fpgaRevLO.Text = "FPGA Rev:";
            // 
            // fmRevVal
            // 
            this.fmRevVal.AutoSize = true;
            this.fmRevVal.BackColor = System.Drawing.Color.Transparent;
            this.fmRevVal.ForeColor = System.Drawing.Color.Blue;
            this.fmRevVal.Location = new System.Drawing.Point(109, 209);
            this.fmRevVal.Name = "fmRevVal";
            this.fmRevVal.Size = new System.Drawing.Size(53, 13);
            this.fmRevVal.TabIndex = 6;
            this.fmRevVal.Text = "fmRevVal";
            // 
            // fpgaRevVal
            // 
            this.fpgaRevVal.AutoSize = true;
            this.fpgaRevVal.BackColor = System.Drawing.Color.Transparent;
            this.fpgaRevVal.ForeColor = System.Drawing.Color.Blue;
            this.fpgaRevVal.Location = new System.Drawing.Point(109, 231);
            this.fpgaRevVal.Name = "fpgaRevVal";
            this.fpgaRevVal.Size = new System.Drawing.Size(63, 13);
            this.fpgaRevVal.TabIndex = 7;
            this.fpgaRevVal.Text = "fpgaRevVal";
            // 
            // slotLO
            // 
            this.slotLO.AutoSize = true;
            this.slotLO.BackColor = System.Drawing.Color.Transparent;
            this.slotLO.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.slotLO.ForeColor = System.Drawing.Color.Blue;
            this.slotLO.Location = new System.Drawing.Point(227, 209);
            this.slotLO.Name = "slotLO";
            this.slotLO.Size = new System.Drawing.Size(62, 13);
            this.slotLO.TabIndex = 8;
            this.slotLO.Text = "PXIE Slot#:";
            // 
            // slotNumVal
            // 
            this.slotNumVal.AutoSize = true;
            this.slotNumVal.BackColor = System.Drawing.Color.Transparent;
            this.slotNumVal.ForeColor = System.Drawing.Color.Blue;
            this.slotNumVal.Location = new System.Drawing.Point(306, 209);
            this.slotNumVal.Name = "slotNumVal";
            this.slotNumVal.Size = new System.Drawing.Size(60, 13);
            this.slotNumVal.TabIndex = 9;
            this.slotNumVal.Text = "slotNumVal";
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::JalreRo.Properties.Resources.New_NI_Splash;
            this.ClientSize = new System.Drawing.Size(570, 380);
            this.Controls.Add(this.slotNumVal);
            this.Controls.Add(this.slotLO);
            this.Controls.Add(this.fpgaRevVal);
            this.Controls.Add(this.fmRevVal);
            this.Controls.Add(this.fpgaRevLO);
            this.Controls.Add(this.fmRevLO);
            this.Controls.Add(this.exitBtn);
            this.Controls.Add(this.updateFirmwareBtn);
            this.Controls.Add(this.updateFpgaBtn);
            this.Controls.Add(this.richTextBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NI-VNA Utility";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.RichTextBox richTextBox1;
        private System.Windows.Forms.Button updateFpgaBtn;
        private System.Windows.Forms.Button updateFirmwareBtn;
        private System.Windows.Forms.Button exitBtn;
        private System.Windows.Forms.Label fmRevLO;
        private System.Windows.Forms.Label fpgaRevLO;
        private System.Windows.Forms.Label fmRevVal;
        private System.Windows.Forms.Label fpgaRevVal;
        private System.Windows.Forms.Label slotLO;
        private System.Windows.Forms.Label slotNumVal;
    }
}
