/*
 * Shows a fixed tips dialog and, when OK is pressed, saves the user's choice about seeing it again
 * as the ShowPopup preference through UpdateRegistry before closing. The checkbox is read only at
 * that moment, so closing the dialog any other way saves nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SignTool
{
    /// <summary>        
    /// This class is used to show Help Tips to the users using pop-up dialog box when they starts the App.       
    /// </summary>
    public class frmPopup : System.Windows.Forms.Form
    {
        #region Designer Code
        /// <summary>
        /// Dispose all the components
        /// </summary>
        /// <param name="disposing">indicates state of dispose required or not</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so the null check is what keeps this
            // call from throwing.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the instances of all components in the form
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SignTool.frmPopup));
            this.lblNew = new System.Windows.Forms.Label();
            this.lblClickAbout = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblIntroduction = new System.Windows.Forms.Label();
            this.lblWhatsNew = new System.Windows.Forms.Label();
            this.chkShowPopup = new System.Windows.Forms.CheckBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblNew
            // 
            this.lblNew.AutoSize = true;
            this.lblNew.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNew.Location = new System.Drawing.Point(12, 9);
            this.lblNew.Name = "lblNew";
            this.lblNew.Size = new System.Drawing.Size(199, 16);
            this.lblNew.TabIndex = 0;
            this.lblNew.Text = "New to ixsaLia Forms Designer?";
            // 
            // lblClickAbout
            // 
            this.lblClickAbout.AutoSize = true;
            this.lblClickAbout.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblClickAbout.Location = new System.Drawing.Point(38, 41);
            this.lblClickAbout.Name = "lblClickAbout";
            this.lblClickAbout.Size = new System.Drawing.Size(159, 13);
            this.lblClickAbout.TabIndex = 1;
            this.lblClickAbout.Text = "Click on the About menu item to";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.label2.Location = new System.Drawing.Point(81, 65);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(14, 12);
            this.label2.TabIndex = 16;
            this.label2.Text = "l";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Wingdings", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
            this.label3.Location = new System.Drawing.Point(81, 118);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(14, 12);
            this.label3.TabIndex = 18;
            this.label3.Text = "l";
            // 
            // lblIntroduction
            // 
            this.lblIntroduction.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblIntroduction.Location = new System.Drawing.Point(101, 64);
            this.lblIntroduction.Name = "lblIntroduction";
            this.lblIntroduction.Size = new System.Drawing.Size(314, 42);
            this.lblIntroduction.TabIndex = 19;
            this.lblIntroduction.Text = "Use the tutorial document \"Introducing ixsaLia Forms Designer\" to learn how to creat" +
                "e, place, and change standard form fields in PDF documents";
            // 
            // lblWhatsNew
            // 
            this.lblWhatsNew.AutoSize = true;
            this.lblWhatsNew.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblWhatsNew.Location = new System.Drawing.Point(101, 118);
            this.lblWhatsNew.Name = "lblWhatsNew";
            this.lblWhatsNew.Size = new System.Drawing.Size(302, 13);
            this.lblWhatsNew.TabIndex = 21;
            this.lblWhatsNew.Text = "See what\'s new in the latest versions of ixsaLia Forms Designer";
            // 
            // chkShowPopup
            // 
            this.chkShowPopup.AutoSize = true;
            this.chkShowPopup.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkShowPopup.Location = new System.Drawing.Point(41, 144);
            this.chkShowPopup.Name = "chkShowPopup";
            this.chkShowPopup.Size = new System.Drawing.Size(173, 17);
            this.chkShowPopup.TabIndex = 22;
            this.chkShowPopup.Text = "Don\'t show this message again";
            this.chkShowPopup.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnOK.Location = new System.Drawing.Point(154, 174);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(113, 31);
            this.btnOK.TabIndex = 23;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // frmPopup
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(427, 219);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkShowPopup);
            this.Controls.Add(this.lblWhatsNew);
            this.Controls.Add(this.lblIntroduction);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lblClickAbout);
            this.Controls.Add(this.lblNew);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPopup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ixsaLia Forms Designer";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        
        #region Private Members
        /// <summary>
        /// Indicates Required components
        /// </summary>
        private System.ComponentModel.IContainer components;         
        private System.Windows.Forms.Label lblNew;
        private System.Windows.Forms.Label lblClickAbout;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblIntroduction;
        private System.Windows.Forms.Label lblWhatsNew;
        private System.Windows.Forms.CheckBox chkShowPopup;
        private System.Windows.Forms.Button btnOK;

        #endregion
        #region Constructor
        /// <summary>
        /// default constructor
        /// </summary>
        public frmPopup()
        {
            InitializeComponent();
        }
        #endregion
        #region Events
        /// <summary>
        /// button click event for OK button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // A new UpdateRegistry creates the data folder, and GetRegistryValues writes a default
            // preferences file if none exists, so there is always a dictionary to modify.
            UpdateRegistry regUpdate = new UpdateRegistry();
            Dictionary<string, object> returnValues = regUpdate.GetRegistryValues();
            // Checked means "don't show again", so the stored value is the inverse: checked writes
            // 0 and unchecked writes 1.
            if (chkShowPopup.Checked)
            {
                returnValues["ShowPopup"] = 0;
            }
            else
            {
                returnValues["ShowPopup"] = 1;
            }
            // Every value read above is written back and only ShowPopup changes; UpdateXmlFiles
            // turns the integer into the text 0 or 1.
            regUpdate.SetRegistryValues(returnValues);
            this.Close();
        }
        #endregion
    }
}
