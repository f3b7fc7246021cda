using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmFinish
    {
        #region Events
        private void FrmFinish_Load(object sender, EventArgs e)
        {
            string message = string.Empty;
            if (string.IsNullOrEmpty(Model) && ((string.IsNullOrEmpty(SerialNumber))))
            {
                message = failMessage1 + "RALVIRIX THETA S" + failMessage2;
            }
            else if (IsSuccessRegister)
            {
                message = successMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + successMessage2;
            }
            else 
            {
                message = failMessage1 + string.Format("{0}({1}{2})", Model, DataRegister.thetaSPrefix, SerialNumber) + failMessage2;
				if (Program.ErrorList.Count > 0)
                {
                    message += "(" + string.Join(",", Program.ErrorList.ToArray()) + ")";
                }
            }
            lblDesc.Text = message;
        }
        
        private void BtnOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
        #endregion

        #region Controls
        private IContainer components = null;
        private Label lblDesc;
        #endregion
    }
}
