/*
 * Waits for a camera. Once the screen loads, a timer polls the camera accessor every second. While
 * a camera answers with its model and serial, the screen stores them in the base Model and
 * SerialNumber, shows them and enables OK. Otherwise it clears both, shows the disconnected text
 * and disables OK. OK closes the form with DialogResult.OK, and closing stops and disposes the
 * timer that Load made.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmCheckConnection
    {
        #region Events
        private void FrmCheckConnection_Load(object sender, EventArgs e)
        {
            // Showing
            pbxConectionImage.Visible = true;
            lblDesc.Text = disconnectedMessage1 + disconnectedMessage2;
            btnOK.Enabled = false;

            // Check connection the timer
            checkConnectionTimer = new Timer();
            checkConnectionTimer.Interval = 1000;
            checkConnectionTimer.Tick += (sen, ev) =>
            {
                // The timer stops during the check and restarts after it, so the next poll comes
                // one second after this one ends.
                checkConnectionTimer.Stop();
                string model, serialNumber;
                if (ThetaSAccessor.Instance.CheckConnect()
                        && ThetaSAccessor.Instance.GetModelAndSerialNumber(out model, out serialNumber))
                {
                    Model = model;
                    SerialNumber = serialNumber;
                    pbxConectionImage.Visible = false;
                    lblDesc.Text = connectedMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + connectedMessage2;
                    btnOK.Enabled = true;
                    // This is written on each successful poll, every second while a camera stays
                    // connected.
                    Logger.RollingLogger.Instance.Write(GetType().FullName, "checkConnectionTimer.Tick", "A camera was connected.");
                }
                else
                {
                    // Cleared so that a camera which leaves after connecting does not stay in
                    // Model and SerialNumber.
                    Model = string.Empty;
                    SerialNumber = string.Empty;
                    pbxConectionImage.Visible = true;
                    lblDesc.Text = disconnectedMessage1 + disconnectedMessage2;
                    btnOK.Enabled = false;
                }
                checkConnectionTimer.Start();
            };
            checkConnectionTimer.Start();
        }

        private void FrmCheckConnection_FormClosed(object sender, FormClosedEventArgs e)
        {
            checkConnectionTimer.Stop();
            checkConnectionTimer.Dispose();
        }

        private void BtnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region Controls
        private IContainer components = null;
        private Label lblDesc;
        private PictureBox pbxConectionImage;

        private Timer checkConnectionTimer;
        #endregion
    }
}
