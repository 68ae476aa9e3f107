using Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Locations2
{
    partial class Locations
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.editor1 = new Zallavio.SearchEngine.Web.Design.IMT2.AttributeEditor.Editor();
            this.SuspendLayout();
            // 
            // editor1
            // 
            this.editor1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.editor1.BackColor = System.Drawing.Color.Transparent;
            this.editor1.ColumnProvider = null;
            this.editor1.Location = new System.Drawing.Point(0, 0);
            this.editor1.Name = "editor1";
            this.editor1.Size = new System.Drawing.Size(1152, 783);
            this.editor1.TabIndex = 0;
            // 
            // Locations
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.editor1);
            this.Name = "Locations";
            this.Size = new System.Drawing.Size(1152, 786);
            this.ResumeLayout(false);

        }

        #endregion

        private CustomBindingList<AttributeView> groupList;
        private Zallavio.SearchEngine.Web.Design.IMT2.Content.AttributeEditor.AttributeAssignerControl sga;
        private DataAccess.LocationCategoryRecord selectedRecord;
        private Editor editor1;
        private bool errorFlag = false;
    }
}
