/*
 * Disposal and layout for the registration form: InitializeComponent builds the status label,
 * message label and progress bar, applies localized resources and wires Load and Shown to the
 * handlers that run registration.
 */
using System;
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmRegister
    {
        /// <summary>
        /// フォームの破棄処理
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRegister));
            this.lblStatusDesc = new System.Windows.Forms.Label();
            this.lblDesc = new System.Windows.Forms.Label();
            this.prbStatus = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // lblStatusDesc
            // 
            resources.ApplyResources(this.lblStatusDesc, "lblStatusDesc");
            this.lblStatusDesc.Name = "lblStatusDesc";
            // 
            // lblDesc
            // 
            resources.ApplyResources(this.lblDesc, "lblDesc");
            this.lblDesc.Name = "lblDesc";
            // 
            // prbStatus
            // 
            resources.ApplyResources(this.prbStatus, "prbStatus");
            this.prbStatus.Name = "prbStatus";
            // 
            // FrmRegister
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.prbStatus);
            this.Controls.Add(this.lblStatusDesc);
            this.Controls.Add(this.lblDesc);
            this.Name = "FrmRegister";
            this.Load += new System.EventHandler(this.FrmRegister_Load);
            this.Shown += new System.EventHandler(this.FrmRegister_Shown);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.lblDesc, 0);
            this.Controls.SetChildIndex(this.lblStatusDesc, 0);
            this.Controls.SetChildIndex(this.prbStatus, 0);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
