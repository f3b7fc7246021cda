/*
 * Runs one registration for the camera whose Model and SerialNumber are already set. On Shown a
 * BackgroundWorker reports progress at 0, 50 and 100 through SetStatus, which re-enters itself on
 * the UI thread through Invoke, and calls DataRegister.Register with SerialNumber; when the worker
 * completes, the form closes.
 */
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmRegister : FrmBase
    {
        private static readonly string startMessage1 = ThetaUVC_Register.Properties.Resources.StartMessage1;
        private static readonly string startMessage2 = ThetaUVC_Register.Properties.Resources.StartMessage2;
        private static readonly string checkSerialMessage1 = ThetaUVC_Register.Properties.Resources.CheckSerialMessage1;
        private static readonly string checkSerialMessage2 = ThetaUVC_Register.Properties.Resources.CheckSerialMessage2;
        private static readonly string registerDataMessage1 = ThetaUVC_Register.Properties.Resources.RegisterDataMessage1;
        private static readonly string registerDataMessage2 = ThetaUVC_Register.Properties.Resources.RegisterDataMessage2;
        private static readonly string successMessage1 = ThetaUVC_Register.Properties.Resources.SuccessMessage1;
        private static readonly string successMessage2 = ThetaUVC_Register.Properties.Resources.SuccessMessage2;
        private static readonly string failMessage1 = ThetaUVC_Register.Properties.Resources.FailMassage1;
        private static readonly string failMessage2 = ThetaUVC_Register.Properties.Resources.FailMassage2;

        /// <summary>
        /// Set by the worker from Register's result and read in RunWorkerCompleted, which runs
        /// after DoWork, to choose DialogResult OK or Abort.
        /// </summary>
        private bool isRegistered;

        public FrmRegister()
        {
            InitializeComponent();
            this.Text = this.Text + "  (THETA UVC Blender v" + thetaUVCBlenderVersion + ")";
        }
    }
}
