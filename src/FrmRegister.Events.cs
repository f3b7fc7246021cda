/*
 * Registers the camera as soon as the screen is shown. A BackgroundWorker runs the steps off the
 * UI thread, and SetStatus moves the progress bar to 0, 50 and 100 with a message for each step.
 * DataRegister.Register stores the data for SerialNumber, and the result text replaces the start
 * text from Load. When the worker completes, the form closes with OK on success or Abort on
 * failure. Model and SerialNumber must be set before the form is shown.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmRegister
    {
        #region Events
        private void FrmRegister_Load(object sender, EventArgs e)
        {
            lblDesc.Text = startMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + startMessage2;
        }

        private void FrmRegister_Shown(object sender, EventArgs e)
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.RunWorkerCompleted += (sen, ev) =>
            {
                // Runs on the UI thread once DoWork returns; setting DialogResult closes the modal
                // form.
                this.DialogResult = isRegistered ? DialogResult.OK : DialogResult.Abort;
            };
            worker.DoWork += (sen, ev) =>
            {
                SetStatus(0, checkSerialMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + checkSerialMessage2);
                SetStatus(50, registerDataMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + registerDataMessage2);
                DataRegister dataRegister = new DataRegister();
                isRegistered = dataRegister.Register(SerialNumber);
                SetStatus(100, string.Empty);
                MethodInvoker mInvoker = delegate()
                {
                    lblDesc.Text = isRegistered ? successMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + successMessage2 : failMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + failMessage2;
                };
                this.Invoke(mInvoker);
                // Keeps the result message on screen for a second before the completed handler
                // closes the form.
                Thread.Sleep(1000);
            };
            worker.RunWorkerAsync();
        }
        #endregion

        #region Controls
        private IContainer components = null;
        private Label lblDesc;
        private Label lblStatusDesc;
        private ProgressBar prbStatus;
        #endregion

        #region Methods
        private void SetStatus(int value, string message)
        {
            // Calls from the worker re-enter this method through Invoke, so the controls are only
            // touched on their own thread.
            if (this.InvokeRequired)
            {
                MethodInvoker mInvoker = delegate()
                {
                    SetStatus(value, message);
                };
                this.Invoke(mInvoker);
            }
            else
            {
                prbStatus.Value = value;
                prbStatus.Update();
                lblStatusDesc.Text = message;
                lblStatusDesc.Update();
                // The pause on the UI thread holds each step on screen for a moment.
                Thread.Sleep(100);
            }
        }
        #endregion
    }
}
