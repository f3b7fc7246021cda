/*
 * Waits for a camera. On Load a one-second Windows Forms timer, stopped during each tick, asks
 * ThetaSAccessor for the connection, model and serial and stores them in Model and SerialNumber;
 * OK is enabled only while both succeed, and FormClosed stops and disposes the timer.
 */
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmCheckConnection : FrmBase
    {
        private static readonly string connectedMessage1 = ThetaUVC_Register.Properties.Resources.ConnectedMessage1;
        private static readonly string connectedMessage2 = ThetaUVC_Register.Properties.Resources.ConnectedMessage2;
        private static readonly string disconnectedMessage1 = ThetaUVC_Register.Properties.Resources.DisconnectedMessage1;
        private static readonly string disconnectedMessage2 = ThetaUVC_Register.Properties.Resources.DisconnectedMessage2;
        public FrmCheckConnection()
        {
            InitializeComponent();
            this.Text = this.Text + "  (THETA UVC Blender v" + thetaUVCBlenderVersion + ")";
        }
    }
}
