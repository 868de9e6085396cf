/*
 * Lists the machine's network adapters, computes a request code for the chosen adapter through the
 * CodeLocker, and checks the code the user types back. Load fills the combo box and shows the
 * first code. Changing the selection updates the stored address, passes it to the CodeLocker and
 * recomputes the code. Generate writes a request letter from the current fields. Unlock submits
 * the entered code and sets OK or Abort from IsUnlocked.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using Zendeza.Common.CodeLocker;


namespace Zendeza.Common.CodeToUnlock
{
    public partial class UnlockForm : Form
    {
        private CodeLocker codeLocker;
        /// <summary>
        /// Adapter address in use. It may arrive null, in which case Load takes the first listed
        /// adapter.
        /// </summary>
        private byte[] macAddress;
        private ZendezaApplicationCode appCode;
        private String appVer;
        /// <summary>
        /// Combo box items are added in this list's order, so a selected index maps straight into
        /// it.
        /// </summary>
        private List<MacAddress> macAddressList;

        public UnlockForm(CodeLocker codeLocker, ZendezaApplicationCode appCode, String appVer, byte[] macAddress)
        {
            InitializeComponent();
            this.macAddress = macAddress;
            this.codeLocker = codeLocker;
            this.appCode = appCode;
            this.appVer = appVer;
            
        }

        private void UnlockForm_Load(object sender, EventArgs e)
        {
            this.macAddressList = this.codeLocker.GetMacAddresses();
            //Test if NIC is present
            if (macAddressList == null || macAddressList.Count() == 0)
            {
                MessageBox.Show("Network Interface Card not present!");
                Close();
                return;
            }
            if (macAddress == null)
                macAddress = macAddressList[0].Value;

            foreach (MacAddress i in macAddressList)
            {
                comboBoxMacAddress.Items.Add(i);
                // SequenceEqual compares byte contents, since arrays compare by reference.
                // Selecting the match raises SelectedIndexChanged.
                if (i.Value.SequenceEqual(macAddress))
                    comboBoxMacAddress.SelectedItem = i;
            }
            // If the passed address matches no adapter, selecting index 0 fires the change
            // handler, which swaps macAddress for the first adapter's bytes.
            if (comboBoxMacAddress.SelectedItem == null)
                comboBoxMacAddress.SelectedIndex = 0;
            byte[] salt = new byte[8];
            // Computed after the loop so the box is filled even when no selection event ran.
            txtCodeToUnlock.Text = codeLocker.GetCodeToUnlock(macAddress, salt);
        }

        private void btnUnlock_Click(object sender, EventArgs e)
        {
            try{
            // The setter may throw. The message is shown, and the IsUnlocked check below still
            // decides the result.
            codeLocker.UnlockedCode = txtUnlockedCode.Text;
            }
            catch (Exception ex)
            {
              MessageBox.Show("Problem on settings UnlockedCode!\n\n" + ex.ToString());
              this.DialogResult = DialogResult.Abort;
            }
            // Setting DialogResult on a modal form closes it and hands the value to the caller.
            try
            {
                this.DialogResult = codeLocker.IsUnlocked() ? DialogResult.OK : DialogResult.Abort;
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(ex.Message);
                this.DialogResult = DialogResult.Abort;
            }
        }


        private void btnGenerate_Click(object sender, EventArgs e)
        {
            // The address is written as dash-separated hex: bytes 0x00, 0x1A become "00-1A". The
            // returned-code slot is left blank for support to fill in.
            String contentFile = @"Dear Zendeza Support," + System.Environment.NewLine + System.Environment.NewLine +
                "I need Unlock Code for:" + System.Environment.NewLine + System.Environment.NewLine +
                @"Program:" + System.Environment.NewLine +
                appCode.ToString() + System.Environment.NewLine + System.Environment.NewLine +
                @"Version:" + System.Environment.NewLine +
                appVer + System.Environment.NewLine + System.Environment.NewLine +
                @"Mac Address:" + System.Environment.NewLine +
                BitConverter.ToString(this.macAddress) + System.Environment.NewLine + System.Environment.NewLine +
                @"My Code To Unlock:" + System.Environment.NewLine +
                txtCodeToUnlock.Text + System.Environment.NewLine + System.Environment.NewLine +
                @"Your Returned Code is:" + System.Environment.NewLine + System.Environment.NewLine + System.Environment.NewLine + "Best Regards";

            SaveFileDialog saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.Filter = @"Text Files (*.txt)|*.txt";
            saveFileDialog1.FileName = @"RequestCode.txt";
            saveFileDialog1.FilterIndex = 1;
            
            if(saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Passing false overwrites an existing file instead of appending.
                StreamWriter s = new StreamWriter(saveFileDialog1.FileName, false);
                s.Write(contentFile);
                s.Close();
            }
        }

        private void comboBoxMacAddress_SelectedIndexChanged(object sender, EventArgs e)
        {
            macAddress = macAddressList[comboBoxMacAddress.SelectedIndex].Value;
            // Keeps the CodeLocker's address in step with the combo box selection.
            codeLocker.MacAddress = macAddress;
            byte[] salt = new byte[8];
            txtCodeToUnlock.Text = codeLocker.GetCodeToUnlock(macAddress, salt);
        }
    }
}
