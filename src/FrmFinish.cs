/*
 * Final result form. IsSuccessRegister must be set before Load, which builds the message from
 * these resource strings around the model and the XS-prefixed serial. It uses a fixed camera name
 * when both are empty and appends the Program.ErrorList codes on failure.
 */
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmFinish : FrmBase
    {
        public bool IsSuccessRegister { get; set; }

        private string successMessage1 = ThetaUVC_Register.Properties.Resources.SuccessFinishMessage1;
        private string successMessage2 = ThetaUVC_Register.Properties.Resources.SuccessFinishMessage2;
        private string failMessage1 = ThetaUVC_Register.Properties.Resources.FailFinishMessage1;
        private string failMessage2 = ThetaUVC_Register.Properties.Resources.FailFinishMessage2;
        public FrmFinish()
        {
            InitializeComponent();
            this.Text = this.Text + "  (THETA UVC Blender v" + thetaUVCBlenderVersion + ")";
        }
    }
}
