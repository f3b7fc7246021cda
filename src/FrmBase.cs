/*
 * Base of the three screens. It holds the OK and Cancel buttons, which each derived
 * InitializeComponent places through its resources, the camera's Model and SerialNumber that
 * Program hands from one screen to the next, and the product version shown in each title. Cancel
 * closes the form with DialogResult.Cancel.
 */
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public class FrmBase : Form
    {
        protected Button btnOK;
        protected Button btnCancel;
        protected readonly string thetaUVCBlenderVersion = Application.ProductVersion;

        public string Model { get; set; }
        public string SerialNumber { get; set; }

        public FrmBase()
        {
            btnOK = new Button();
            btnOK.Name = "btnOK";
            btnCancel = new Button();
            btnCancel.Name = "btnCancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            CancelButton = btnCancel;
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
        }
    }
}
