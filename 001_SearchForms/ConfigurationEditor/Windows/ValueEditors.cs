/*
 * Row editors for configuration properties, each made of a label, a help mark, a note line and one
 * input control. SimpleValueEditor places these at fixed positions and passes the input control's
 * change events on as its own Changed event. The subclasses each supply a TextBox or CheckBox,
 * turn its state into a typed Value and back, and say through a static IsEditorForType which
 * property types they handle. The Value getters may throw on text that does not convert; callers
 * that read Value must be ready for that.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
    /// <summary>
    /// An EditorControl row editing one [ConfigurationProperty] value.
    /// </summary>
    public interface IValueEditor
    {
        /// <summary>
        /// Reads the current input as the property's type; setting it fills the input control from
        /// a stored value.
        /// </summary>
        object Value { get; set; }
        string LabelText { get; set; }
        event EventHandler Changed;
    }

    /// <summary>
    /// Base of the one-control editors: label, help and note laid out like EnumValueEditor.
    /// </summary>
    [ToolboxItem(false)]
    public abstract class SimpleValueEditor : UserControl
    {
        private Label label = new Label();
        private HelpPopUp helpPopUp1 = new HelpPopUp();
        private Label noteLabel = new Label();

        /// <summary>
        /// Raised with the editor itself as sender whenever its input control reports a change.
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// Each subclass chains through a private constructor, so the input control it creates here
        /// is passed to this base and also kept in the subclass's typed field.
        /// </summary>
        protected SimpleValueEditor(ConfigurationPropertyAttribute att, Control editor)
        {
            label.Location = new Point(16, 5);
            label.Size = new Size(216, 23);
            label.TextAlign = ContentAlignment.MiddleLeft;
            helpPopUp1.HelpText = att.HelpText;
            helpPopUp1.Location = new Point(0, 8);
            helpPopUp1.TabStop = false;
            noteLabel.Font = new Font("Segoe UI", 7F);
            noteLabel.Location = new Point(16, 32);
            noteLabel.Size = new Size(232, 16);
            // With no note the note label stays empty but keeps its space in the 48-pixel row.
            if (att.Note != null)
                noteLabel.Text = att.Note;
            // The right anchor widens the input control when the row is resized.
            editor.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            editor.Location = new Point(232, 8);
            editor.Width = 256;
            Controls.AddRange(new Control[] { noteLabel, helpPopUp1, editor, label });
            Font = new Font("Segoe UI", 8.25F);
            Size = new Size(496, 48);
        }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        /// <summary>
        /// Used as the input control's change handler; it replaces the control as sender with this
        /// editor.
        /// </summary>
        protected void OnChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }
    }

    /// <summary>Strings and numbers (a password property is masked).</summary>
    [ToolboxItem(false)]
    public class TextValueEditor : SimpleValueEditor, IValueEditor
    {
        private TextBox textBox;
        /// <summary>
        /// Stays string until a non-null Value is set, which records that value's runtime type.
        /// </summary>
        private Type valueType = typeof(string);

        public TextValueEditor(ConfigurationPropertyAttribute att) : this(att, new TextBox())
        {
        }

        private TextValueEditor(ConfigurationPropertyAttribute att, TextBox textBox) : base(att, textBox)
        {
            this.textBox = textBox;
            if (att.IsPassword)
                textBox.UseSystemPasswordChar = true;
            textBox.TextChanged += new EventHandler(OnChanged);
        }

        public static bool IsEditorForType(Type t)
        {
            // Accepts string, decimal (which is not primitive) and every primitive except bool,
            // which BooleanValueEditor takes; for example int and double give true and bool gives
            // false.
            return t == typeof(string) || (t.IsPrimitive && t != typeof(bool)) || t == typeof(decimal);
        }

        public object Value
        {
            // For a non-string type the text is converted with the invariant culture; with
            // valueType int, "12" gives 12 and "abc" throws FormatException, which
            // ConfigurationEditor.Save catches and reports.
            get { return valueType == typeof(string) ? textBox.Text : Convert.ChangeType(textBox.Text, valueType, CultureInfo.InvariantCulture); }
            set
            {
                // A null value keeps the earlier type and shows an empty box, because
                // Convert.ToString returns an empty string for null.
                if (value != null)
                    valueType = value.GetType();
                textBox.Text = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>Yes/no values.</summary>
    [ToolboxItem(false)]
    public class BooleanValueEditor : SimpleValueEditor, IValueEditor
    {
        private CheckBox checkBox;

        public BooleanValueEditor(ConfigurationPropertyAttribute att) : this(att, new CheckBox())
        {
        }

        private BooleanValueEditor(ConfigurationPropertyAttribute att, CheckBox checkBox) : base(att, checkBox)
        {
            this.checkBox = checkBox;
            checkBox.CheckedChanged += new EventHandler(OnChanged);
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(bool);
        }

        public object Value
        {
            get { return checkBox.Checked; }
            // Any value that is not a bool, null included, leaves the box unchecked.
            set { checkBox.Checked = value is bool && (bool)value; }
        }
    }

    /// <summary>Lists of strings, one a line.</summary>
    [ToolboxItem(false)]
    public class ListValueEditor : SimpleValueEditor, IValueEditor
    {
        private TextBox textBox;
        /// <summary>
        /// Records whether Value must come back as string[] or as ArrayList, matching the type last
        /// set.
        /// </summary>
        private bool isArray = true;

        public ListValueEditor(ConfigurationPropertyAttribute att) : this(att, new TextBox())
        {
        }

        private ListValueEditor(ConfigurationPropertyAttribute att, TextBox textBox) : base(att, textBox)
        {
            this.textBox = textBox;
            textBox.Multiline = true;
            textBox.ScrollBars = ScrollBars.Vertical;
            textBox.Height = 60;
            Height = 72;
            textBox.TextChanged += new EventHandler(OnChanged);
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(string[]) || t == typeof(ArrayList);
        }

        public object Value
        {
            get
            {
                // Lines may end in CRLF or LF, and blank lines are dropped; "a\r\n\r\nb" reads as
                // { "a", "b" }.
                string[] lines = textBox.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                return isArray ? (object)lines : new ArrayList(lines);
            }
            set
            {
                // Null counts as an array, so an empty box reads back as an empty string[].
                isArray = !(value is ArrayList);
                // The collection is copied into a string[] and its items joined one per line with
                // CRLF.
                textBox.Text = value == null ? "" : string.Join("\r\n", (string[])new ArrayList((ICollection)value).ToArray(typeof(string)));
            }
        }
    }
}
