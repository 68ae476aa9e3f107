/*
 * A dialog that lets the user edit a source's extension data object through an EditorControl. The
 * controls are built in the constructor because EditorControl needs the object when it is created.
 * OK closes the dialog with DialogResult.OK, and closing it from the title bar gives Cancel, since
 * the form has no cancel button. The caller reads GetValueEditorSet after ShowDialog returns. The
 * form stores no values itself; it passes on the editor's Hashtable.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.IndexedSources
{
    /// <summary>
    /// Edits a source's extension data object (its [ConfigurationProperty] properties) in an EditorControl;
    /// GetValueEditorSet gives the edited values to IndexableSourceRecord.SetExtensionData.
    /// </summary>
    internal class MoreOptionsForm : Form
    {
        private EditorControl editorControl;
        private Button okBT;

        public MoreOptionsForm(object extensionDataObject)
        {
            // EditorControl takes the object in its constructor, so the layout is set up here and
            // not in a separate InitializeComponent.
            this.editorControl = new EditorControl(extensionDataObject);
            this.okBT = new Button();
            this.SuspendLayout();
            // 
            // editorControl
            // 
            this.editorControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.editorControl.Location = new Point(0, 0);
            this.editorControl.Name = "editorControl";
            this.editorControl.Size = new Size(784, 300);
            this.editorControl.TabIndex = 0;
            // 
            // okBT
            // 
            this.okBT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.okBT.DialogResult = DialogResult.OK;
            this.okBT.Location = new Point(697, 310);
            this.okBT.Name = "okBT";
            this.okBT.Size = new Size(75, 23);
            this.okBT.TabIndex = 1;
            this.okBT.Text = "OK";
            // 
            // MoreOptionsForm
            // 
            this.AcceptButton = this.okBT;
            // The editor fills the top 300 pixels, and the OK button sits below it at y 310.
            this.ClientSize = new Size(784, 345);
            this.Controls.Add(this.editorControl);
            this.Controls.Add(this.okBT);
            this.Font = new Font("Segoe UI", 8.25F);
            this.MinimizeBox = false;
            this.Name = "MoreOptionsForm";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "More Options";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns whatever the editor currently holds, so calling it before or after the dialog
        /// closes gives the editor's current state.
        /// </summary>
        public Hashtable GetValueEditorSet()
        {
            return editorControl.GetValueEditorSet();
        }
    }
}
