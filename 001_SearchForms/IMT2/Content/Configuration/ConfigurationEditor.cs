/*
 * Shows the model's configuration in an EditorControl and tracks unsaved edits in the base class's
 * dirty flag. Any Changed event sets the flag and enables Save and Revert. Revert reloads the view
 * from the model, which throws the edits away. Save first copies every editor value onto the
 * configuration object, then saves it through the model and reloads. Values that do not convert
 * produce a warning, and nothing is saved.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Zallavio.SearchEngine.Utils;
using Zallavio.SearchEngine.Web.ConfigurationEditor.Windows;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Configuration
{
    /// <summary>
    /// The Configuration screen: every [ConfigurationProperty] of the index's configuration in an EditorControl;
    /// Save writes the edited values back and saves the configuration through the model.
    /// </summary>
    public class ConfigurationEditor : ContentControl
    {
        internal EditorControl editorControl;
        private Label headerLabel;
        private Panel buttonPanel;
        private Button saveButton;
        private Button revertButton;

        public ConfigurationEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true only while there are no unsaved edits, so changes saved elsewhere do not
        /// overwrite edits in progress.
        /// </summary>
        protected override bool ControlNeedsToUpdateSelf()
        {
            // other screens (Logs, Windows Service, Import) save the configuration too
            return !dirty;
        }

        protected override void RefreshView()
        {
            // The flag and buttons are cleared before the editors are filled again from the model.
            dirty = false;
            saveButton.Enabled = revertButton.Enabled = false;
            editorControl.Enabled = model != null;
            if (model != null)
                editorControl.Configuration = model.Configuration;
        }

        protected override bool Save()
        {
            try
            {
                ApplyValues(editorControl.GetValueEditorSet(), model.Configuration);
            }
            catch (Exception ex)
            {
                // Only conversion failures from the editors' Value getters are reported to the
                // user; any other exception propagates.
                if (!(ex is FormatException || ex is OverflowException || ex is InvalidCastException))
                    throw;
                MessageBox.Show(this, ex.Message, "Cannot save", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Returning false leaves the screen dirty and skips saving to the model.
                return false;
            }
            model.SaveConfiguration(model.Configuration);
            // Reloading after the save clears the dirty flag and disables the buttons again.
            RefreshView();
            return true;
        }

        /// <summary>Sets each property of the target to its editor's value (passwords are stored encrypted); none is set if a value is not valid.</summary>
        internal static void ApplyValues(Hashtable valueEditors, object target)
        {
            Hashtable values = new Hashtable();
            // The first pass only reads and converts, so an exception here leaves the target
            // untouched; properties are set only in the second pass.
            foreach (DictionaryEntry entry in valueEditors)
            {
                PropertyInfo prop = (PropertyInfo)entry.Key;
                object value = ((IValueEditor)entry.Value).Value;
                // Every property used as a key must carry ConfigurationPropertyAttribute, because
                // the first one found is taken.
                ConfigurationPropertyAttribute att = (ConfigurationPropertyAttribute)prop.GetCustomAttributes(typeof(ConfigurationPropertyAttribute), true)[0];
                if (att.IsPassword)
                    value = SSTCryptographer.Encrypt(Convert.ToString(value));
                values[prop] = value;
            }
            foreach (DictionaryEntry entry in values)
                ((PropertyInfo)entry.Key).SetValue(target, entry.Value, null);
        }

        private void editorControl_Changed(object sender, EventArgs e)
        {
            dirty = true;
            saveButton.Enabled = revertButton.Enabled = true;
        }

        internal void saveButton_Click(object sender, EventArgs e)
        {
            Save();
        }

        private void revertButton_Click(object sender, EventArgs e)
        {
            RefreshView();
        }

        private void InitializeComponent()
        {
            headerLabel = new Label();
            editorControl = new EditorControl();
            buttonPanel = new Panel();
            saveButton = new Button();
            revertButton = new Button();
            SuspendLayout();

            headerLabel.Dock = DockStyle.Top;
            headerLabel.Height = 32;
            headerLabel.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            headerLabel.Text = "Configuration";
            headerLabel.TextAlign = ContentAlignment.MiddleLeft;

            editorControl.Dock = DockStyle.Fill;
            editorControl.Changed += new EventHandler(editorControl_Changed);

            saveButton.Text = "&Save";
            saveButton.Size = new Size(88, 26);
            saveButton.Location = new Point(8, 7);
            saveButton.Enabled = false;
            saveButton.Click += new EventHandler(saveButton_Click);
            revertButton.Text = "&Revert";
            revertButton.Size = new Size(88, 26);
            revertButton.Location = new Point(104, 7);
            revertButton.Enabled = false;
            revertButton.Click += new EventHandler(revertButton_Click);
            buttonPanel.Dock = DockStyle.Bottom;
            buttonPanel.Height = 40;
            buttonPanel.Controls.Add(saveButton);
            buttonPanel.Controls.Add(revertButton);

            Controls.Add(editorControl);
            Controls.Add(buttonPanel);
            Controls.Add(headerLabel);
            Font = new Font("Segoe UI", 8.25F);
            Name = "ConfigurationEditor";
            Size = new Size(900, 600);
            ResumeLayout(false);
        }
    }
}
