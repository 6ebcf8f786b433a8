/*
 * Shows the estimated cost of a print job per printer and lets the user print in black and white,
 * print in color, or cancel. The constructor only stores the job data. All text, columns and rows
 * are filled in by OnShow when the form is first shown. OnShow parses a newline-separated price
 * string into rows of printer name, black-and-white price and, when color pricing is on, color
 * price. The list view is owner-drawn so its header gets a custom etched look, and OnResize keeps
 * the list sized to the height that OnShow computes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Summary description for PriceEstimationDialog.
    /// </summary>
    public class PriceEstimationDialog : Form
    {
        private readonly string jobName;
        /// <summary>
        /// Not readonly because OnShow strips one trailing newline from it in place.
        /// </summary>
        private string priceValues;
        /// <summary>
        /// Only 0 and 1 are tested: 0 hides the color print button, and 1 adds the color price
        /// column so each row takes three values instead of two.
        /// </summary>
        private readonly int color;
        private readonly int colorPages;
        private readonly int monoPages;
        private readonly string windowTitle;

        #region UI Fields

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// The buttons close the dialog with OK for black and white, Retry for color and Cancel
        /// (set in InitializeComponent), so the caller reads the choice from DialogResult.
        /// </summary>
        private Button printBW;
        private Button cancel;
        private Button printColor;
        private ListView listView;
        private Label jobTitle;
        private Label colorPagesInfo;
        private Label monoPagesInfo;
        private Label calculatedCost;
        private Label jobInfo;
        private Label notice1;
        private Label notice2;
        private Panel panel;

        #endregion

        public PriceEstimationDialog(string jobName, string priceValues, int color, int colorPages, int monoPages, string windowTitle)
        {
            this.jobName = jobName;
            this.priceValues = priceValues;
            this.color = color;
            this.colorPages = colorPages;
            this.monoPages = monoPages;
            this.windowTitle = windowTitle;

            // Mirrors the form when the current UI culture reads right to left; otherwise nothing
            // changes.
            Program.UpdateDialogRightToLeftAlignment(this);

            InitializeComponent();
        }

        //Call back for Regular Owner Draw of sub-items
        //this will always be called because we owner-draw one item in a row
        //so all subitems must be owner drawn.
        private void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            //Draw the subitem normally
            e.DrawText();
        }

        //lv_DrawColumnHeader - this CallBack is needed to show the 3D border style.
        //it is activated when the ownerdraw property is set to true.
        private void lv_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            // Text starts 10 pixels in from the left and 1 pixel down in the header cell. The
            // third column, index 2, exists only when color is 1 and is drawn red like the color
            // print button.
            Rectangle rc = e.Bounds;
            rc.Offset(10, 1);

            //paint the text in red for the last column
            if (e.ColumnIndex == 2)
                e.Graphics.DrawString(e.Header.Text, listView.Font, Brushes.Red, rc);
            else
                e.Graphics.DrawString(e.Header.Text, listView.Font, SystemBrushes.WindowText, rc);

            // Shifts the clip region one pixel right and down before the border lines are drawn.
            e.Graphics.TranslateClip(1, 1);

            rc = e.Bounds;
            Pen p = new Pen(SystemBrushes.ControlDark);
            // A dark line two pixels above the bottom and one pixel in from the right, then a
            // light line just below and right of it, give each header cell an etched 3D edge.
            e.Graphics.DrawLine(p, rc.Left, rc.Bottom - 2, rc.Right, rc.Bottom - 2);
            e.Graphics.DrawLine(p, rc.Right - 1, rc.Top, rc.Right - 1, rc.Bottom - 2);
            p.Dispose();

            p = new Pen(SystemBrushes.ControlLightLight);
            e.Graphics.DrawLine(p, rc.Left, rc.Bottom - 1, rc.Right, rc.Bottom - 1);
            e.Graphics.DrawLine(p, rc.Right, rc.Top, rc.Right, rc.Bottom - 1);
            p.Dispose();
        }

        private void OnShow(object sender, EventArgs e)
        {
            //Hide the print in color button when price for color prinitng is not set
            if (color == 0)
            {
                printColor.Hide();
            }

            //Set the text
            Text = Resource.ResourceManager.GetString("SafeQPriceEstimation");
            // A non-empty title from the caller replaces the localized default title.
            if (this.windowTitle.Length > 0)
            {
                Text = this.windowTitle;
            }

            jobInfo.Text = Resource.ResourceManager.GetString("JobInfo") + ":";
            printBW.Text = Resource.ResourceManager.GetString("PrintBW");
            printColor.Text = Resource.ResourceManager.GetString("PrintColor");
            cancel.Text = Resource.ResourceManager.GetString("Cancel");
            jobTitle.Text = Resource.ResourceManager.GetString("Job") + ": " + jobName;
            colorPagesInfo.Text = colorPages + " " + Resource.ResourceManager.GetString("ColorPagesInfo");
            monoPagesInfo.Text = monoPages + " " + Resource.ResourceManager.GetString("MonoPagesInfo");
            calculatedCost.Text = Resource.ResourceManager.GetString("CalculatedCost") + ":";
            notice1.Text = Resource.ResourceManager.GetString("EstCostNotice1");
            notice2.Text = Resource.ResourceManager.GetString("EstCostNotice2");

            //Make the columns
            listView.Columns.Add(Resource.ResourceManager.GetString("Printer"), 180);
            listView.Columns.Add(Resource.ResourceManager.GetString("BlackWhite"), 150);
            // Values per list row: printer name and black-and-white price, plus the color price
            // when color is 1.
            var groupSize = 2;

            //Add the color column
            if (color == 1)
            {
                listView.Columns.Add(Resource.ResourceManager.GetString("Color"), 150);
                groupSize = 3;
            }

            //make sure we don't have an empty line 
            if ((priceValues.Length > 0) && (priceValues[priceValues.Length - 1] == '\n'))
            {
                // Without this, a trailing newline would make Split return an extra empty string,
                // which would add a blank value to the rows. Only one newline is removed.
                priceValues = priceValues.Substring(0, priceValues.Length - 1);
            }

            //Make the rows
            string[] values = priceValues.Split('\n');

            // n is the position within the current group. For example, with groupSize 3,
            // "P1\n0.10\n0.50\nP2\n0.20\n0.60" gives positions 0,1,2,0,1,2 and two rows, P1 and
            // P2, each with two price sub-items.
            int n = 0;
            ListViewItem currentListViewItem = null;
            foreach (string value in values)
            {
                n %= groupSize;
                switch (n)
                {
                    case 0: //Printer name
                        currentListViewItem = listView.Items.Add(value);
                        break;
                    case 1: //B/W price
                    case 2: //Color price
                        if (currentListViewItem != null)
                        {
                            currentListViewItem.SubItems.Add(value);
                        }
                        
                        break;
                }
                n++;
            }

            int rowsCount = listView.Items.Count;
            if (rowsCount > 10)
            {
                rowsCount = 10;
            }
            // The window grows 18 pixels per row up to ten rows: 3 rows give 287 + 54 = 341
            // pixels, and ten or more give 467. Setting Height raises Resize, so OnResize then
            // resizes the list view.
            Height = 287 + rowsCount * 18;

            // Brings the dialog in front of other applications' windows, then keeps it above them.
            Program.MySetForegroundWindow(Handle);

            TopMost = true;
        }

        private void OnResize(object sender, EventArgs e)
        {
            // The list view gets the form height minus the button panel's height and a fixed 160
            // pixels.
            listView.Height = Height - panel.Height - 160;
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are disposed only on explicit disposal, not when called from the
            // finalizer path.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(PriceEstimationDialog));
            this.printBW = new System.Windows.Forms.Button();
            this.cancel = new System.Windows.Forms.Button();
            this.printColor = new System.Windows.Forms.Button();
            this.listView = new System.Windows.Forms.ListView();
            this.jobTitle = new System.Windows.Forms.Label();
            this.colorPagesInfo = new System.Windows.Forms.Label();
            this.monoPagesInfo = new System.Windows.Forms.Label();
            this.calculatedCost = new System.Windows.Forms.Label();
            this.jobInfo = new System.Windows.Forms.Label();
            this.notice1 = new System.Windows.Forms.Label();
            this.notice2 = new System.Windows.Forms.Label();
            this.panel = new System.Windows.Forms.Panel();
            this.panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // printBW
            // 
            this.printBW.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.printBW, "printBW");
            this.printBW.Name = "printBW";
            this.printBW.UseVisualStyleBackColor = true;
            // 
            // cancel
            // 
            this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancel, "cancel");
            this.cancel.Name = "cancel";
            this.cancel.UseVisualStyleBackColor = true;
            // 
            // printColor
            // 
            this.printColor.DialogResult = System.Windows.Forms.DialogResult.Retry;
            this.printColor.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.printColor, "printColor");
            this.printColor.Name = "printColor";
            this.printColor.UseVisualStyleBackColor = true;
            // 
            // listView
            // 
            resources.ApplyResources(this.listView, "listView");
            this.listView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView.Name = "listView";
            this.listView.OwnerDraw = true;
            this.listView.Scrollable = false;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.lv_DrawColumnHeader);
            this.listView.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lv_DrawSubItem);
            // 
            // jobTitle
            // 
            resources.ApplyResources(this.jobTitle, "jobTitle");
            this.jobTitle.Name = "jobTitle";
            // 
            // colorPagesInfo
            // 
            resources.ApplyResources(this.colorPagesInfo, "colorPagesInfo");
            this.colorPagesInfo.Name = "colorPagesInfo";
            // 
            // monoPagesInfo
            // 
            resources.ApplyResources(this.monoPagesInfo, "monoPagesInfo");
            this.monoPagesInfo.Name = "monoPagesInfo";
            // 
            // calculatedCost
            // 
            resources.ApplyResources(this.calculatedCost, "calculatedCost");
            this.calculatedCost.Name = "calculatedCost";
            // 
            // jobInfo
            // 
            resources.ApplyResources(this.jobInfo, "jobInfo");
            this.jobInfo.Name = "jobInfo";
            // 
            // notice1
            // 
            resources.ApplyResources(this.notice1, "notice1");
            this.notice1.Name = "notice1";
            // 
            // notice2
            // 
            resources.ApplyResources(this.notice2, "notice2");
            this.notice2.Name = "notice2";
            // 
            // panel
            // 
            this.panel.Controls.Add(this.notice1);
            this.panel.Controls.Add(this.notice2);
            this.panel.Controls.Add(this.printBW);
            this.panel.Controls.Add(this.cancel);
            this.panel.Controls.Add(this.printColor);
            resources.ApplyResources(this.panel, "panel");
            this.panel.Name = "panel";
            // 
            // PriceEstimationDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel);
            this.Controls.Add(this.jobInfo);
            this.Controls.Add(this.calculatedCost);
            this.Controls.Add(this.monoPagesInfo);
            this.Controls.Add(this.colorPagesInfo);
            this.Controls.Add(this.jobTitle);
            this.Controls.Add(this.listView);
            this.MaximizeBox = false;
            this.Name = "PriceEstimationDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Shown += new System.EventHandler(this.OnShow);
            this.Resize += new System.EventHandler(this.OnResize);
            this.panel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
