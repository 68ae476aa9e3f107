/*
 * Base class for the index screens. SetModel stores the model, clears the unsaved flag and
 * redraws. Activate redraws only when there is no model or a subclass reports that its view is
 * stale. Deactivate decides whether the screen may be left. Subclasses override RefreshView, Save
 * and ControlNeedsToUpdateSelf and set the dirty and blockTabChange fields.
 */
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content
{
    /// <summary>
    /// Base of the screens: holds the open index's model, refreshes itself when activated and it needs to,
    /// and on leaving offers to save unsaved changes (or refuses to be left while it is busy).
    /// </summary>
    public class ContentControl : UserControl, IContentControl
    {
        protected IndexModel model;
        /// <summary>
        /// Cleared by SetModel and by a No answer to the save prompt; while it is true, leaving the
        /// screen asks whether to save.
        /// </summary>
        protected bool dirty = false;
        protected bool blockTabChange = false;

        public virtual void SetModel(IndexModel model)
        {
            this.model = model;
            dirty = false;
            RefreshView();
        }

        public virtual void Activate()
        {
            if (model == null || ControlNeedsToUpdateSelf())
                RefreshView();
        }

        /// <summary>
        /// The busy check comes first, so no save prompt appears during an operation. Yes keeps the
        /// screen only when Save returns false, No drops the changes, and Cancel or closing the box
        /// keeps the screen.
        /// </summary>
        public virtual void Deactivate(ref bool cancel)
        {
            if (blockTabChange)
            {
                MessageBox.Show(ParentForm, "Please wait until the current operation has finished.", "Busy", MessageBoxButtons.OK, MessageBoxIcon.Information);
                cancel = true;
                return;
            }
            if (dirty)
            {
                switch (MessageBox.Show(ParentForm, "Would you like to save your changes?", "Save changes?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        cancel = !Save();
                        break;
                    case DialogResult.No:
                        dirty = false;
                        break;
                    default:
                        cancel = true;
                        break;
                }
            }
        }

        protected virtual bool ControlNeedsToUpdateSelf()
        {
            return false;
        }

        protected virtual void RefreshView()
        {
        }

        protected virtual bool Save()
        {
            return true;
        }
    }
}
