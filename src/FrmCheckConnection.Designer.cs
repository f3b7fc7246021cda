/*
 * Disposal and layout for the connection form: InitializeComponent builds the message label and
 * connection picture and wraps the picture in BeginInit/EndInit. It wires the OK click, Load and
 * FormClosed to the handlers that run the polling timer.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ThetaUVC_Register
{
    public partial class FrmCheckConnection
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmCheckConnection));
            this.lblDesc = new System.Windows.Forms.Label();
            this.pbxConectionImage = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pbxConectionImage)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Click += new System.EventHandler(this.BtnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            // 
            // lblDesc
            // 
            this.lblDesc.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.lblDesc, "lblDesc");
            this.lblDesc.Name = "lblDesc";
            // 
            // pbxConectionImage
            // 
            this.pbxConectionImage.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.pbxConectionImage, "pbxConectionImage");
            this.pbxConectionImage.Name = "pbxConectionImage";
            this.pbxConectionImage.TabStop = false;
            // 
            // FrmCheckConnection
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pbxConectionImage);
            this.Controls.Add(this.lblDesc);
            this.Name = "FrmCheckConnection";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FrmCheckConnection_FormClosed);
            this.Load += new System.EventHandler(this.FrmCheckConnection_Load);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.btnOK, 0);
            this.Controls.SetChildIndex(this.lblDesc, 0);
            this.Controls.SetChildIndex(this.pbxConectionImage, 0);
            ((System.ComponentModel.ISupportInitialize)(this.pbxConectionImage)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
