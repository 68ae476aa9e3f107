/*
 * Runs the user's query through the model and fills a three-column list with title, address and
 * weight for each item the result holds. Pressing Enter in the query box calls the same handler as
 * the button. Any exception from the search replaces the count text with its message. The list
 * stays empty in that case because it is cleared first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zallavio.SearchEngine.Search;

namespace Zallavio.SearchEngine.Web.Design.IMT2.Content.Search
{
    /// <summary>
    /// Runs a test search on the open index and lists the hits (first page).
    /// </summary>
    public class Search : ContentControl
    {
        private Label label1;
        private TextBox tb_query;
        private Button bt_search;
        private Label lb_count;
        private ListView lv_results;

        public Search()
        {
            InitializeComponent();
        }

        private void bt_search_Click(object sender, EventArgs e)
        {
            lv_results.Items.Clear();
            try
            {
                SearchResult result = model.Search(tb_query.Text);
                // The label shows NumberOfResults, while the loop adds result.Count rows.
                lb_count.Text = result.NumberOfResults + " result(s)";
                for (int i = 0; i < result.Count; i++)
                {
                    ResultItem item = result[i];
                    lv_results.Items.Add(new ListViewItem(new string[] { item.Title, item.UriString, item.Weight.ToString() }));
                }
            }
            catch (Exception ex)
            {
                lb_count.Text = ex.Message;
            }
        }

        private void tb_query_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                bt_search_Click(sender, e);
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.tb_query = new TextBox();
            this.bt_search = new Button();
            this.lb_count = new Label();
            this.lv_results = new ListView();
            this.SuspendLayout();
            this.label1.AutoSize = true;
            this.label1.Font = new Font("Segoe UI", 10F);
            this.label1.Location = new Point(3, 11);
            this.label1.Text = "Search the index as your visitors will:";
            this.tb_query.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tb_query.Location = new Point(7, 45);
            this.tb_query.Size = new Size(420, 20);
            this.tb_query.KeyDown += new KeyEventHandler(this.tb_query_KeyDown);
            this.bt_search.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.bt_search.Location = new Point(435, 43);
            this.bt_search.Size = new Size(85, 24);
            this.bt_search.Text = "&Search";
            this.bt_search.Click += new EventHandler(this.bt_search_Click);
            this.lb_count.AutoSize = true;
            this.lb_count.Location = new Point(4, 75);
            this.lv_results.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lv_results.Location = new Point(7, 95);
            this.lv_results.Size = new Size(513, 285);
            this.lv_results.View = View.Details;
            this.lv_results.FullRowSelect = true;
            this.lv_results.Columns.Add("Title", 180);
            this.lv_results.Columns.Add("Address", 270);
            this.lv_results.Columns.Add("Weight", 55);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tb_query);
            this.Controls.Add(this.bt_search);
            this.Controls.Add(this.lb_count);
            this.Controls.Add(this.lv_results);
            this.Name = "Search";
            this.Size = new Size(526, 386);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
