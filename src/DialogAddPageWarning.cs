/*
 * Shows a fixed modal notice on how to add a page to a compound object, with two links. One
 * switches the main window to the project spreadsheet tab. The other, shown only when the caller
 * passes displayNode true, asks for a node name and adds it to the compound object. That path
 * casts the object to cdmMonograph, so a caller enabling it must pass one or the cast throws.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SOLRINOR
{
    public class DialogAddPageWarning : Form
    {
        private cdmCompoundObject p_compoundObject;
        private IContainer components;
        private LinkLabel linkLabelAddNode;
        private LinkLabel linkLabelGotoSpreadsheet;
        private Label labelInstructions;
        private Button buttonClose;

        public DialogAddPageWarning(cdmCompoundObject cpd, bool displayNode)
        {
            InitializeComponent();
            this.linkLabelAddNode.Visible = displayNode;
            this.p_compoundObject = cpd;
        }

        private void linkLabelGotoSpreadsheet_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
           // No DialogResult is set here, so the notice stays open after switching tabs.
           FormParent.Instance.GotoProjectSpreadsheetTab();
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void linkLabelAddNode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Setting the result closes this modal dialog once the handler returns, after the node
            // dialog has been handled.
            this.DialogResult = DialogResult.OK;
            DialogCreateNode dlg = new DialogCreateNode();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                ((cdmMonograph)this.p_compoundObject).AddNode(dlg.NodeName);
                // Marked dirty only when a node was actually added.
                this.p_compoundObject.IsItemDirty = true;
            }
            // A form shown with ShowDialog is not disposed on close, so it is released here.
            dlg.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.linkLabelAddNode = new LinkLabel();
            this.linkLabelGotoSpreadsheet = new LinkLabel();
            this.labelInstructions = new Label();
            this.buttonClose = new Button();
            this.SuspendLayout();
            // 
            // linkLabelAddNode
            // 
            this.linkLabelAddNode.AutoSize = true;
            this.linkLabelAddNode.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabelAddNode.Location = new Point(7, 111);
            this.linkLabelAddNode.Margin = new Padding(2, 0, 2, 0);
            this.linkLabelAddNode.Name = "linkLabelAddNode";
            this.linkLabelAddNode.Size = new Size(151, 13);
            this.linkLabelAddNode.TabIndex = 1;
            this.linkLabelAddNode.TabStop = true;
            this.linkLabelAddNode.Text = "Add a node to the monograph.";
            this.linkLabelAddNode.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelAddNode_LinkClicked);
            // 
            // linkLabelGotoSpreadsheet
            // 
            this.linkLabelGotoSpreadsheet.AutoSize = true;
            this.linkLabelGotoSpreadsheet.LinkBehavior = LinkBehavior.NeverUnderline;
            this.linkLabelGotoSpreadsheet.Location = new Point(7, 88);
            this.linkLabelGotoSpreadsheet.Margin = new Padding(2, 0, 2, 0);
            this.linkLabelGotoSpreadsheet.Name = "linkLabelGotoSpreadsheet";
            this.linkLabelGotoSpreadsheet.Size = new Size(150, 13);
            this.linkLabelGotoSpreadsheet.TabIndex = 2;
            this.linkLabelGotoSpreadsheet.TabStop = true;
            this.linkLabelGotoSpreadsheet.Text = "Go to the project spreadsheet.";
            this.linkLabelGotoSpreadsheet.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelGotoSpreadsheet_LinkClicked);
            // 
            // labelInstructions
            // 
            this.labelInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.labelInstructions.Location = new Point(9, 7);
            this.labelInstructions.Margin = new Padding(2, 0, 2, 0);
            this.labelInstructions.Name = "labelInstructions";
            this.labelInstructions.Size = new Size(379, 70);
            this.labelInstructions.TabIndex = 3;
            this.labelInstructions.Text = "To add a page to a compound object you must first add the item to your project. Once you have added the item to your project, right-click on the item and select the name of the compound object.";
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new Point(313, 283);
            this.buttonClose.Margin = new Padding(2, 2, 2, 2);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new Size(75, 23);
            this.buttonClose.TabIndex = 4;
            this.buttonClose.Text = "&Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new EventHandler(this.buttonClose_Click);
            // 
            // DialogAddPageWarning
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(397, 315);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.labelInstructions);
            this.Controls.Add(this.linkLabelGotoSpreadsheet);
            this.Controls.Add(this.linkLabelAddNode);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Margin = new Padding(2, 2, 2, 2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogAddPageWarning";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Add Compound Object Page";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
