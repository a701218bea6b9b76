/*
 * Dialog that lists the favorite folders so one can be picked; after it closes, the caller reads
 * result and DialogResult. The Closing handler sets both from the list selection, so every way of
 * closing, including the Cancel menu item, goes through it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ThrottleExplorer.Core.Forms
{
    public class RemoveFavorites : Form
    {
        MainMenu mainMenu1;
        MenuItem menuItem1;
        internal ListBox listBox1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Stays null unless the form closes with a list item selected.
        /// </summary>
        public string result = null;
        public RemoveFavorites()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Cancel";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // listBox1
            // 
            this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox1.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Regular);
            this.listBox1.Location = new System.Drawing.Point(0, 0);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(240, 255);
            this.listBox1.TabIndex = 0;
            // 
            // RemoveFavorites
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.listBox1);
            this.Menu = this.mainMenu1;
            this.MinimizeBox = false;
            this.Name = "RemoveFavorites";
            this.Text = "Remove favorites";
            this.Load += new System.EventHandler(this.RemoveFavorites_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.RemoveFavorites_Closing);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Filled once on Load from GlobalSettings.Favorites, in that list's order.
        /// </summary>
        private void RemoveFavorites_Load(object sender, System.EventArgs e)
        {
            foreach (string favorite in ThrottleExplorer.Util.GlobalSettings.Favorites)
            {
                listBox1.Items.Add(favorite);
            }
        }

        private void menuItem1_Click(object sender, System.EventArgs e)
        {
            // Clearing the selection first makes the Closing handler report Cancel even when an
            // item was highlighted.
            listBox1.SelectedIndex = -1;
            Close();
        }

        private void RemoveFavorites_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Any other close with an item selected, such as the form's own close button, counts
            // as a choice and gives OK.
            if (listBox1.SelectedIndex >= 0)
            {
                result = (string)listBox1.SelectedItem;
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }
    }
}
