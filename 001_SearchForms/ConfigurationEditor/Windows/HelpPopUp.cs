/*
 * Draws a 16×16 blue circle with a white question mark and ties its help text to a ToolTip.
 * Hovering shows the text after 200 ms, and a click shows it again beside the control for 20
 * seconds. Setting HelpText updates the stored text and the tool tip's hover registration
 * together. The control owns the tool tip and disposes of it with itself.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zallavio.SearchEngine.Web.ConfigurationEditor.Windows
{
    /// <summary>
    /// The small "?" beside a field: pointing at it shows its help text, clicking keeps the text up longer.
    /// </summary>
    [ToolboxItem(false)]
    public class HelpPopUp : UserControl
    {
        private string helpText;
        /// <summary>
        /// Owned by this control and released in Dispose.
        /// </summary>
        private ToolTip toolTip = new ToolTip();

        public HelpPopUp()
        {
            // Allows a transparent back colour and double-buffered painting, so the circle draws
            // over the parent's background without flicker.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.Transparent;
            Size = new Size(16, 16);
            Cursor = Cursors.Help;
            // A hover tip stays up for 20 seconds and appears 200 ms after the pointer arrives.
            toolTip.AutoPopDelay = 20000;
            toolTip.InitialDelay = 200;
        }

        [DefaultValue(null)]
        public string HelpText
        {
            get { return helpText; }
            set
            {
                helpText = value;
                // Registers the text as this control's hover tip, so hovering and clicking show
                // the same text.
                toolTip.SetToolTip(this, value);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // A click with no help text does nothing; otherwise the tip appears at offset (Width,
            // Height), the control's lower-right corner, for 20000 ms.
            if (!string.IsNullOrEmpty(helpText))
                toolTip.Show(helpText, this, Width, Height, 20000);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Width - 1 and Height - 1 keep the ellipse's right and bottom edges inside the client
            // area; the glyph is centred in the same rectangle.
            Rectangle circle = new Rectangle(0, 0, Width - 1, Height - 1);
            using (Brush brush = new SolidBrush(Color.FromArgb(70, 120, 190)))
                e.Graphics.FillEllipse(brush, circle);
            using (Font font = new Font("Segoe UI", 7.5F, FontStyle.Bold))
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString("?", font, Brushes.White, circle, format);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The tool tip is disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
