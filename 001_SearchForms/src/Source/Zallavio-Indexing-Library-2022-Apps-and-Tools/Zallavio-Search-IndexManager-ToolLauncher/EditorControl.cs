/*
 * Builds a scrolling form of editors for an object's configuration properties and keeps those
 * editors and the object in step. AddEditors asks ConfigurationManager for the properties grouped
 * by category, picks an editor for each one by its property type, and lays the editors out in one
 * group box per category. Each PropertyInfo is mapped to its editor. SetValues then pushes the
 * object's current values into the editors. The Changed events of the individual editors are
 * relayed as the control's own Changed event, except while SetValues is loading values.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
	[ToolboxItem(false)]public class EditorControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private object _configuration = null;
		/// <summary>
		/// Maps each PropertyInfo to the editor built for it; only properties that received an
		/// editor are keys here.
		/// </summary>
		private System.Collections.Hashtable propertyControls = new Hashtable();
		/// <summary>
		/// True only while SetValues runs, so that editors firing Changed as their values are
		/// filled in are not reported as user edits.
		/// </summary>
		private bool ignoreControlChangeEvents = false;
		private System.Windows.Forms.Panel ScrollPanel;
        public object Configuration
        {
            get
            {
                return _configuration;
            }
            // When this is set before AddEditors has run, the map is still empty and nothing is
            // filled in; the Load handler calls SetValues again once the editors exist.
            set
            {
                _configuration = value;
                if (value != null)
                    SetValues();
            }
        }

        /// <summary>
        /// Configuration is assigned first so that AddEditors can build editors from the runtime
        /// type of conf rather than from the Configuration type.
        /// </summary>
        public EditorControl(object conf)
		{
			InitializeComponent();
            Configuration = conf;
			AddEditors();
            Load += EditorControl_Load;
		}

		public EditorControl()
		{
			InitializeComponent();
			AddEditors();
            Load += EditorControl_Load;
		}

        private void EditorControl_Load(object sender, EventArgs e)
        {
            ActiveControl = ScrollPanel;
			SetValues();
        }

		/// <summary>
		/// Returns the live map, so callers can read each editor's current Value keyed by its
		/// PropertyInfo.
		/// </summary>
		public Hashtable GetValueEditorSet()
		{
			return propertyControls;
		}

		/// <summary>
		/// Writes each mapped property's value from Configuration into its editor; the flag is
		/// cleared at the end so later edits are relayed again.
		/// </summary>
		private void SetValues()
		{
			ignoreControlChangeEvents = true;
            if (propertyControls != null)
            {
                foreach (PropertyInfo prop in propertyControls.Keys)
                {
                    object[] atts = prop.GetCustomAttributes(typeof(ConfigurationPropertyAttribute), true);
                    // Indexing atts[0] is safe because AddEditors only maps properties that carry
                    // a ConfigurationPropertyAttribute.
                    if ((atts[0] as ConfigurationPropertyAttribute).IsPassword == true)
                    {
                        try
                        {
                            // The stored text is trimmed and decrypted when non-empty; any
                            // failure, including a null property value, leaves the editor showing
                            // an empty string.
                            string encrypted = prop.GetValue(Configuration, null).ToString().Trim();
                            if (encrypted.Length > 0)
                                (propertyControls[prop] as IValueEditor).Value = Zallavio.SearchEngine.Utils.SSTCryptographer.Decrypt(encrypted);
                            else
                                (propertyControls[prop] as IValueEditor).Value = "";
                        }
                        catch (System.Exception)
                        {
                            (propertyControls[prop] as IValueEditor).Value = "";
                        }

                    }
                    else
						(propertyControls[prop] as IValueEditor).Value = prop.GetValue(Configuration, null);
                }
            }
			ignoreControlChangeEvents = false;
		}

		private void AddEditors()
		{
			int curYPos = 0;
			int GroupCurYPos = 8;
			ConfigurationPropertyAttribute att;
			System.Windows.Forms.Control newEditor = null;

			#region Nicified
			// With no configuration object, editors are built for the properties of the
			// Configuration type itself.
			Hashtable config = ConfigurationManager.GetConfigurationProperties(_configuration == null ? typeof(Configuration) : _configuration.GetType());

			// Categories are sorted so the group boxes appear in alphabetical order; the keys must
			// be strings for the loop below.
			ArrayList cats = new ArrayList(config.Keys);
			cats.Sort();
			ArrayList names = null;

			Label l = new Label();
			l.Location =  new Point(20,2000);
			ScrollPanel.Controls.Add((Control)l);
			

			GroupBox box = null;
			Color backColor = Color.FromArgb(239, 244, 251);
			// Alternates the shaded background across editors; it is not reset per category, so
			// the striping continues from one box to the next.
			bool oddness = false;
			foreach (string cat in cats)
			{
				names = config[cat] as ArrayList;

				//make groupbox
				box = new System.Windows.Forms.GroupBox();
				box.Text = cat;
				box.Font = ((System.Drawing.Font)(new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)))));
				
				ScrollPanel.Controls.Add(box);
				curYPos = 0;
				foreach (PropertyInfo prop in names)
				{
					newEditor = null;		
					object[] atts = prop.GetCustomAttributes(typeof(ConfigurationPropertyAttribute),true);
					// Properties without the attribute, and those marked Obsolete, get no editor
					// and never appear in propertyControls.
					if (atts.Length>0 && prop.GetCustomAttributes(typeof(ObsoleteAttribute),false).Length==0)
					{
						att = atts[0] as ConfigurationPropertyAttribute;
						
						//find the editor
						if (TextValueEditor.IsEditorForType(prop.PropertyType))
							newEditor = new TextValueEditor(att);
						else if (	BooleanValueEditor.IsEditorForType(prop.PropertyType))
							newEditor = new BooleanValueEditor(att);
						else if (	ListValueEditor.IsEditorForType(prop.PropertyType))
							newEditor = new ListValueEditor(att);
						else if (	HashtableValueEditor.IsEditorForType(prop.PropertyType))
							newEditor = new HashtableValueEditor(att);
						else if (	EnumValueEditor.IsEditorForType(prop.PropertyType))
							newEditor= new EnumValueEditor(Enum.GetNames(prop.PropertyType),prop.PropertyType, att);
					
						// The editor checks run in a fixed order and the first match wins; a
						// property type none of them accepts is skipped.
						if (newEditor!=null)
						{
							// Hashtable.Add throws if the same PropertyInfo is listed under two
							// categories.
							propertyControls.Add(prop,newEditor);
							((IValueEditor)newEditor).LabelText = FriendlyCase(prop.Name);
							((IValueEditor)newEditor).Changed += new EventHandler(EditorControl_Changed);
							//add event handler for when they change it!
							newEditor.Location = new Point(48,curYPos+16);
							// Because the editor is anchored left and right before the box
							// receives its final size, it stretches with the box and ends up 64
							// pixels narrower than the box.
							newEditor.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
							newEditor.Size = new Size(box.Width-64,newEditor.Height);
							if (oddness)
								newEditor.BackColor = backColor;
							
							oddness = !oddness;
							// Editors are stacked with no gap. For example, editors 48 and 96
							// pixels tall sit at y=16 and y=64, and curYPos ends at 144.
							curYPos += newEditor.Height;

							box.Controls.Add(newEditor);
						}
					}

				}

				if (box!=null)
				{
					// The box is 32 pixels taller than its stacked editors. The next box starts
					// curYPos+52 below this one, which leaves a 20-pixel gap; with curYPos=144 the
					// first box is 176 tall and the next starts at 8+196=204.
					box.Size = new Size(Width - 32,curYPos+32);
					box.Location = new Point(10,GroupCurYPos);
					box.Anchor = AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
					GroupCurYPos += curYPos+52;
				}
			}

			ScrollPanel.Controls.Remove(l);
			
			#endregion
		}

		/// <summary>
		/// Turns a PascalCase property name into a label by inserting spaces at word starts. For
		/// example, "MaxResultCount" becomes "Max Result Count", and "URLPath" becomes "URL Path".
		/// </summary>
		private string FriendlyCase(string p)
		{
			StringBuilder sb = new StringBuilder(p);
			int lasti = 0;
			for (int i=0; i< sb.Length;i++)
			{
				// A space goes before an uppercase letter that is neither first nor last and that
				// starts a lowercase run or follows a lowercase letter. The lasti check also needs
				// at least two characters since the previous insertion.
				if (i >0 && Char.IsUpper(sb[i]) && i < sb.Length-1
					&& (Char.IsLower(sb[i+1]) || Char.IsLower(sb[i-1]))
					&& lasti < i-1)
				{
					// After the insert, i++ moves i onto the uppercase letter again, so that
					// letter is not tested twice; lasti records its new position.
					sb.Insert(i++,' ');
					lasti = i;
				}

			}
			return sb.ToString();
		}

		/// <summary>
		/// Relays an editor's change as this control's Changed, with this control as the sender.
		/// </summary>
		private void EditorControl_Changed(object sender, EventArgs e)
		{
			if (Changed!=null && !ignoreControlChangeEvents)
				Changed(this,System.EventArgs.Empty);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public event EventHandler Changed ;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.ScrollPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ScrollPanel
            // 
            this.ScrollPanel.AutoScroll = true;
            this.ScrollPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ScrollPanel.Location = new System.Drawing.Point(0, 0);
            this.ScrollPanel.Name = "ScrollPanel";
            this.ScrollPanel.Size = new System.Drawing.Size(616, 480);
            this.ScrollPanel.TabIndex = 0;
            this.Controls.Add(this.ScrollPanel);
            // 
            // EditorControl
            // 
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "EditorControl";
            this.Size = new System.Drawing.Size(616, 480);
            this.ResumeLayout(false);

		}
		#endregion
	}

	/// <summary>
	/// Edits an enum property through a drop-down list that holds the enum's names.
	/// </summary>
	[ToolboxItem(false)]public class EnumValueEditor : System.Windows.Forms.UserControl, IValueEditor
	{
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ComboBox comboBox1;
		private System.ComponentModel.Container components = null;
        private HelpPopUp helpPopUp1;
        private Label noteLabel;
        private Type enumType;

        public string LabelText
        {
            get
            {
                return label.Text;
            }
            set
            {
                label.Text = value;
            }
        }

        public object Value
        {
            get
            {

                // Converts the selected name back to an enum value of enumType, so an item must be
                // selected.
                return Enum.Parse(enumType, comboBox1.SelectedItem.ToString());
            }
            set
            {
                // value.ToString() yields the enum name, which matches an item in the list.
                // Setting SelectedItem fires SelectedIndexChanged and therefore Changed, which is
                // why EditorControl suppresses Changed while loading values. Null leaves the
                // selection unchanged.
                if (value != null)
                {
                    comboBox1.SelectedItem = value.ToString();
                }
            }
        }

		public EnumValueEditor(string[] options, Type enumType, ConfigurationPropertyAttribute att)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			comboBox1.Items.AddRange(options);
            this.enumType = enumType;
            this.helpPopUp1.HelpText = att.HelpText;
			if (att.Note!=null)
				noteLabel.Text = att.Note;

		}

		public static bool IsEditorForType(Type t)
		{
			return t.IsEnum;
		}
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label = new System.Windows.Forms.Label();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.helpPopUp1 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.noteLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.Location = new System.Drawing.Point(16, 5);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(216, 23);
            this.label.TabIndex = 3;
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.Location = new System.Drawing.Point(232, 8);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(256, 21);
            this.comboBox1.TabIndex = 4;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // helpPopUp1
            // 
            this.helpPopUp1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.helpPopUp1.HelpText = null;
            this.helpPopUp1.Location = new System.Drawing.Point(0, 8);
            this.helpPopUp1.Name = "helpPopUp1";
            this.helpPopUp1.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp1.TabIndex = 5;
            this.helpPopUp1.TabStop = false;
            // 
            // noteLabel
            // 
            this.noteLabel.Font = new System.Drawing.Font("Segoe UI", 7F);
            this.noteLabel.Location = new System.Drawing.Point(16, 32);
            this.noteLabel.Name = "noteLabel";
            this.noteLabel.Size = new System.Drawing.Size(232, 16);
            this.noteLabel.TabIndex = 6;
            this.Controls.Add(this.noteLabel);
            this.Controls.Add(this.helpPopUp1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.label);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "EnumValueEditor";
            this.Size = new System.Drawing.Size(496, 48);
            this.ResumeLayout(false);

		}
		#endregion

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        public event EventHandler Changed;
	}


	/// <summary>
	/// Edits a Hashtable or StringDictionary property as a list of "key =&gt; value" lines. Text
	/// boxes and the Add, Change and Remove buttons change the dictionary object held in theValue
	/// in place.
	/// </summary>
	[ToolboxItem(false)]public class HashtableValueEditor : System.Windows.Forms.UserControl, IValueEditor
	{
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ListBox listBox1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button changeButton;
		private System.Windows.Forms.Button removeButton;
		private System.Windows.Forms.Button addButton;
		private System.Windows.Forms.TextBox valueTextBox;
		private System.Windows.Forms.Label valueLabel;
		private System.Windows.Forms.Label keyLabel;
		private string keyLabelText;
		private string valueLabelText;
		private System.Windows.Forms.TextBox keyTextBox;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Chooses which of the two dictionary types theValue is cast to in every handler; it is
		/// recomputed whenever Value is set.
		/// </summary>
		private bool valIsHash = true;
		private Type childType = null;

        private object theValue;
        private HelpPopUp helpPopUp1;
        private System.Windows.Forms.Label noteLabel;

        public string LabelText
        {
            get
            {
                return label.Text;
            }
            set
            {
                label.Text = value;
            }
        }

        public object Value
        {
            get
            {
                return theValue;
                
            }
            set
            {
                // Anything that is not a Hashtable is treated as a StringDictionary from here on.
                if (value is Hashtable)
                    valIsHash = true;
                else
                    valIsHash = false;
                theValue = value;
                UpdateList();
            }
        }

        public static bool IsEditorForType(Type t)
        {
            return t == typeof(Hashtable) || t == typeof(StringDictionary);
        }

		public HashtableValueEditor(ConfigurationPropertyAttribute att)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			childType = att.ChildType;
			
			// These names label the key and value boxes once Load runs, and they are used in the
			// empty-field messages.
			keyLabelText =att.KeyAttributeName;
			valueLabelText =att.ValueAttributeName;

            helpPopUp1.HelpText = att.HelpText;
                
			if (att.Note!=null)
				noteLabel.Text = att.Note;
			this.Load+= new EventHandler(HashtableValueEditor_Load);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label = new System.Windows.Forms.Label();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.valueLabel = new System.Windows.Forms.Label();
            this.valueTextBox = new System.Windows.Forms.TextBox();
            this.changeButton = new System.Windows.Forms.Button();
            this.removeButton = new System.Windows.Forms.Button();
            this.addButton = new System.Windows.Forms.Button();
            this.keyLabel = new System.Windows.Forms.Label();
            this.keyTextBox = new System.Windows.Forms.TextBox();
            this.helpPopUp1 = new Zallavio.SearchEngine.Web.ConfigurationEditor.Windows.HelpPopUp();
            this.noteLabel = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label
            // 
            this.label.Location = new System.Drawing.Point(16, 0);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(208, 23);
            this.label.TabIndex = 3;
            this.label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // listBox1
            // 
            this.listBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listBox1.Location = new System.Drawing.Point(232, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(480, 69);
            this.listBox1.TabIndex = 5;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.panel1.Controls.Add(this.valueLabel);
            this.panel1.Controls.Add(this.valueTextBox);
            this.panel1.Controls.Add(this.changeButton);
            this.panel1.Controls.Add(this.removeButton);
            this.panel1.Controls.Add(this.addButton);
            this.panel1.Controls.Add(this.keyLabel);
            this.panel1.Controls.Add(this.keyTextBox);
            this.panel1.Location = new System.Drawing.Point(232, 64);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(488, 32);
            this.panel1.TabIndex = 4;
            // 
            // valueLabel
            // 
            this.valueLabel.Location = new System.Drawing.Point(128, 8);
            this.valueLabel.Name = "valueLabel";
            this.valueLabel.Size = new System.Drawing.Size(64, 23);
            this.valueLabel.TabIndex = 5;
            this.valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // valueTextBox
            // 
            this.valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.valueTextBox.Location = new System.Drawing.Point(192, 8);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(104, 22);
            this.valueTextBox.TabIndex = 4;
            // 
            // changeButton
            // 
            this.changeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.changeButton.Enabled = false;
            this.changeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.changeButton.Location = new System.Drawing.Point(360, 8);
            this.changeButton.Name = "changeButton";
            this.changeButton.Size = new System.Drawing.Size(56, 23);
            this.changeButton.TabIndex = 3;
            this.changeButton.Text = "Change";
            this.changeButton.Click += new System.EventHandler(this.changeButton_Click);
            // 
            // removeButton
            // 
            this.removeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.removeButton.Enabled = false;
            this.removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.removeButton.Location = new System.Drawing.Point(424, 8);
            this.removeButton.Name = "removeButton";
            this.removeButton.Size = new System.Drawing.Size(56, 23);
            this.removeButton.TabIndex = 2;
            this.removeButton.Text = "Remove";
            this.removeButton.Click += new System.EventHandler(this.removeButton_Click);
            // 
            // addButton
            // 
            this.addButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.addButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.addButton.Location = new System.Drawing.Point(304, 8);
            this.addButton.Name = "addButton";
            this.addButton.Size = new System.Drawing.Size(48, 23);
            this.addButton.TabIndex = 1;
            this.addButton.Text = "Add";
            this.addButton.Click += new System.EventHandler(this.addButton_Click);
            // 
            // keyLabel
            // 
            this.keyLabel.Location = new System.Drawing.Point(8, 8);
            this.keyLabel.Name = "keyLabel";
            this.keyLabel.Size = new System.Drawing.Size(64, 23);
            this.keyLabel.TabIndex = 6;
            this.keyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // keyTextBox
            // 
            this.keyTextBox.Location = new System.Drawing.Point(72, 8);
            this.keyTextBox.Name = "keyTextBox";
            this.keyTextBox.Size = new System.Drawing.Size(56, 22);
            this.keyTextBox.TabIndex = 0;
            // 
            // helpPopUp1
            // 
            this.helpPopUp1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.helpPopUp1.HelpText = null;
            this.helpPopUp1.Location = new System.Drawing.Point(0, 0);
            this.helpPopUp1.Name = "helpPopUp1";
            this.helpPopUp1.Size = new System.Drawing.Size(16, 16);
            this.helpPopUp1.TabIndex = 6;
            this.helpPopUp1.TabStop = false;
            // 
            // noteLabel
            // 
            this.noteLabel.Font = new System.Drawing.Font("Segoe UI", 7F);
            this.noteLabel.Location = new System.Drawing.Point(16, 24);
            this.noteLabel.Name = "noteLabel";
            this.noteLabel.Size = new System.Drawing.Size(216, 56);
            this.noteLabel.TabIndex = 7;
            this.Controls.Add(this.noteLabel);
            this.Controls.Add(this.helpPopUp1);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.Name = "HashtableValueEditor";
            this.Size = new System.Drawing.Size(720, 96);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion

		private void HashtableValueEditor_Load(object sender, EventArgs e)
		{
			keyLabel.Text = keyLabelText;
			valueLabel.Text = valueLabelText;
		}

		/// <summary>
		/// Rebuilds every list line from the dictionary, so the line order follows the dictionary's
		/// enumeration order. StringDictionary stores its keys in lowercase.
		/// </summary>
		private void UpdateList()
		{
			listBox1.Items.Clear();
			if (valIsHash)
			{
				Hashtable t = theValue as Hashtable;
				foreach (string key in t.Keys)
					listBox1.Items.Add(key + " => " + t[key]);
			}
			else
			{
				StringDictionary t = theValue as StringDictionary;
				foreach (string key in t.Keys)
					listBox1.Items.Add(key + " => " + t[key]);
			}
		}

		/// <summary>
		/// Takes the text before the first " =&gt; ", so "title =&gt; 5" gives "title".
		/// </summary>
		private string GetKeyFromLine(string listItem)
		{
			return listItem.Substring(0,listItem.IndexOf(" => ", StringComparison.Ordinal));
		}
		
		/// <summary>
		/// Loads the selected entry into the text boxes for editing; Change and Remove are enabled
		/// only while a line is selected.
		/// </summary>
		private void listBox1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (listBox1.SelectedItem!=null)
			{
				string theKey = GetKeyFromLine(listBox1.SelectedItem.ToString());
				keyTextBox.Text = theKey;
				if (valIsHash)
					valueTextBox.Text = (theValue as Hashtable)[theKey].ToString();
				else
					valueTextBox.Text = (theValue as StringDictionary)[theKey];
				changeButton.Enabled = true;
				removeButton.Enabled = true;
			}
			else
			{
				changeButton.Enabled = false;
				removeButton.Enabled = false;
			}
		}
		
		private void addButton_Click(object sender, System.EventArgs e)
		{
			if (keyTextBox.Text == "")
				MessageBox.Show(this,"Please enter a value for " + keyLabelText);
			else if (valueTextBox.Text == "")
				MessageBox.Show(this,"Please enter a value for " + valueLabelText);
			else
			{
				// Changed is raised before the dictionary is modified, and only once both fields
				// are non-empty.
				if (Changed!=null)
					Changed(this,EventArgs.Empty);

				if (valIsHash)
				{
					// For untyped or string children, the indexer adds the entry or overwrites an
					// existing key; other child types are parsed by AddTypedInstance.
					if (childType==null || childType==typeof(string))
						((Hashtable)theValue)[keyTextBox.Text] = valueTextBox.Text;
					else
						AddTypedInstance((Hashtable) theValue);
				}
				else
				{
					((StringDictionary)theValue)[keyTextBox.Text] = valueTextBox.Text;
				}
				UpdateList();

				keyTextBox.Text = "";
				valueTextBox.Text = "";
			}
		}
		
		private void AddTypedInstance(Hashtable t)
		{
			try
			{
				// Calls the child type's static FromString(string). A failure inside that call
				// arrives wrapped in a TargetInvocationException and becomes a message, using
				// GetSerializationPattern when the type defines it. Hashtable.Add throws
				// ArgumentException if the key already exists.
				t.Add(keyTextBox.Text, childType.GetMethod("FromString").Invoke(null,new object[] {valueTextBox.Text}));
			}
			catch (TargetInvocationException)
			{
				MethodInfo getDef = childType.GetMethod("GetSerializationPattern");
				if (getDef != null)
				{
					MessageBox.Show(this,"Sorry the string could not be parsed into an object.  Please enter the value with pattern: " + getDef.Invoke(null,null));
				}
				else
					MessageBox.Show(this,"Sorry the string could not be parsed into an object.");
			}
		}
		
		private void changeButton_Click(object sender, System.EventArgs e)
		{
			int selectedIndex = listBox1.SelectedIndex;
			if (listBox1.SelectedItem!=null)
			{
				string theKey = GetKeyFromLine(listBox1.SelectedItem.ToString());

				if (keyTextBox.Text == "")
					MessageBox.Show(this,"Please enter a value for " + keyLabelText);
				else if (valueTextBox.Text == "")
					MessageBox.Show(this,"Please enter a value for " + valueLabelText);
				else
				{
					if (Changed!=null)
						Changed(this,EventArgs.Empty);
					// The old key is removed before the new one is stored, so editing the key
					// renames the entry rather than adding a second one.
					if (valIsHash)
					{
						((Hashtable)theValue).Remove(theKey);
						((Hashtable)theValue)[keyTextBox.Text] = valueTextBox.Text;

					
					}
					else
					{
						((StringDictionary)theValue).Remove(theKey);
						((StringDictionary)theValue)[keyTextBox.Text] = valueTextBox.Text;
					}
					UpdateList();
				}
			}

			// Restores the selection by position, clamped to the last line. For example, with
			// three lines and index 2 selected, a list that shrinks to two lines selects index 1;
			// an index of -1 clears the selection.
			if (selectedIndex >= listBox1.Items.Count)
				selectedIndex = listBox1.Items.Count - 1;

			if (listBox1.Items.Count > 0)
				listBox1.SelectedIndex = selectedIndex;
		}
		
		/// <summary>
		/// Deletes the selected entry's key from the dictionary and then reselects by position, as
		/// Change does.
		/// </summary>
		private void removeButton_Click(object sender, System.EventArgs e)
		{
			int selectedIndex = listBox1.SelectedIndex;
			if (listBox1.SelectedItem!=null)
			{
				if (Changed!=null)
					Changed(this,EventArgs.Empty);

				string theKey = GetKeyFromLine(listBox1.SelectedItem.ToString());
				if (valIsHash)
					((Hashtable)theValue).Remove(theKey);
				else
					((StringDictionary)theValue).Remove(theKey);
				UpdateList();
			}

			if (selectedIndex >= listBox1.Items.Count)
				selectedIndex = listBox1.Items.Count - 1;

			if (listBox1.Items.Count > 0)
				listBox1.SelectedIndex = selectedIndex;
		}

		public event EventHandler Changed ;
	}
}
