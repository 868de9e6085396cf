namespace Zendeza.Common.CodeToUnlock
{
    partial class UnlockForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblUnlockedCode = new System.Windows.Forms.Label();
            this.txtUnlockedCode = new System.Windows.Forms.TextBox();
            this.btnUnlock = new System.Windows.Forms.Button();
            this.btnGenerate = new System.Windows.Forms.Button();
            this.txtCodeToUnlock = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblMacMsg = new System.Windows.Forms.Label();
            this.comboBoxMacAddress = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // lblUnlockedCode
            // 
            this.lblUnlockedCode.AutoSize = true;
            this.lblUnlockedCode.Location = new System.Drawing.Point(10, 223);
            this.lblUnlockedCode.Name = "lblUnlockedCode";
            this.lblUnlockedCode.Size = new System.Drawing.Size(81, 13);
            this.lblUnlockedCode.TabIndex = 0;
            this.lblUnlockedCode.Text = "Unlocked Code";
            // 
            // txtUnlockedCode
            // 
            this.txtUnlockedCode.Location = new System.Drawing.Point(10, 248);
            this.txtUnlockedCode.Name = "txtUnlockedCode";
            this.txtUnlockedCode.Size = new System.Drawing.Size(508, 20);
            this.txtUnlockedCode.TabIndex = 1;
            // 
            // btnUnlock
            // 
            this.btnUnlock.Location = new System.Drawing.Point(10, 285);
            this.btnUnlock.Name = "btnUnlock";
            this.btnUnlock.Size = new System.Drawing.Size(508, 49);
            this.btnUnlock.TabIndex = 2;
            this.btnUnlock.Text = "Unlock";
            this.btnUnlock.UseVisualStyleBackColor = true;
            this.btnUnlock.Click += new System.EventHandler(this.btnUnlock_Click);
            // 
            // btnGenerate
            // 
            this.btnGenerate.Location = new System.Drawing.Point(10, 153);
            this.btnGenerate.Name = "btnGenerate";
            this.btnGenerate.Size = new System.Drawing.Size(508, 46);
            this.btnGenerate.TabIndex = 3;
            this.btnGenerate.Text = "Generate Text to Send to Zendeza";
            this.btnGenerate.UseVisualStyleBackColor = true;
            this.btnGenerate.Click += new System.EventHandler(this.btnGenerate_Click);
            // 
            // txtCodeToUnlock
            // 
            this.txtCodeToUnlock.Location = new System.Drawing.Point(10, 117);
            this.txtCodeToUnlock.Name = "txtCodeToUnlock";
            this.txtCodeToUnlock.Size = new System.Drawing.Size(508, 20);
            this.txtCodeToUnlock.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 92);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(85, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Code To Unlock";
            // 
            // lblMacMsg
            // 
            this.lblMacMsg.AutoSize = true;
            this.lblMacMsg.Location = new System.Drawing.Point(10, 11);
            this.lblMacMsg.Name = "lblMacMsg";
            this.lblMacMsg.Size = new System.Drawing.Size(250, 13);
            this.lblMacMsg.TabIndex = 6;
            this.lblMacMsg.Text = "Choose MAC address to use to unlock the program:";
            // 
            // comboBoxMacAddress
            // 
            this.comboBoxMacAddress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMacAddress.FormattingEnabled = true;
            this.comboBoxMacAddress.Location = new System.Drawing.Point(10, 37);
            this.comboBoxMacAddress.Name = "comboBoxMacAddress";
            this.comboBoxMacAddress.Size = new System.Drawing.Size(508, 21);
            this.comboBoxMacAddress.TabIndex = 7;
            this.comboBoxMacAddress.SelectedIndexChanged += new System.EventHandler(this.comboBoxMacAddress_SelectedIndexChanged);
            // 
            // UnlockForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(530, 348);
            this.Controls.Add(this.comboBoxMacAddress);
            this.Controls.Add(this.lblMacMsg);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtCodeToUnlock);
            this.Controls.Add(this.btnGenerate);
            this.Controls.Add(this.btnUnlock);
            this.Controls.Add(this.txtUnlockedCode);
            this.Controls.Add(this.lblUnlockedCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UnlockForm";
            this.Text = "Unlock Form";
            this.Load += new System.EventHandler(this.UnlockForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblUnlockedCode;
        private System.Windows.Forms.TextBox txtUnlockedCode;
        private System.Windows.Forms.Button btnUnlock;
        private System.Windows.Forms.Button btnGenerate;
        private System.Windows.Forms.TextBox txtCodeToUnlock;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblMacMsg;
        private System.Windows.Forms.ComboBox comboBoxMacAddress;
    }
}
