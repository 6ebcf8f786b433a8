/*
 * Lets the user pick a project from a list that filters as they type, and reports the chosen
 * project's ID through SelectedProject. The constructor builds the full project list, optionally
 * with a leading "no project" entry of ID 0, and remembers which row to preselect; OnShow applies
 * that preselection. Typing in the text box rebinds the list box to the matching subset and
 * selects the first match. Picking a row copies its text into the text box, and a shared callback
 * flag stops each handler from re-triggering the other. Closing with OK is blocked until a project
 * is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SafeQUIClient.Resources;

namespace SafeQUIClient.Dialogs
{
    /// <summary>
    /// Summary description for ProjectsDialog.
    /// </summary>
    public class ProjectsDialog : Form
    {
        /// <summary>
        /// Windows message that turns a window's redrawing off (wParam 0) or on (wParam 1); used
        /// while the list box is rebound.
        /// </summary>
        private const int WM_SETREDRAW = 11;

        /// <summary>
        /// Immutable pair of ID and display text; the list box shows Text because DisplayMember is
        /// set to it.
        /// </summary>
        public class Project
        {
            private readonly int id;
            private readonly string text;

            public int ID
            {
                get
                {
                    return id;
                }
            }

            public string Text
            {
                get
                {
                    return text;
                }
            }

            public Project(int id, string text)
            {
                this.id = id;
                this.text = text;
            }
        }

        #region UI Fields

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components;
        private Button okButton;
        private Button cancelButton;
        private TextBox projectTextBox;
        private ListBox projectsListBox;
        private Label label1;

        #endregion

        /// <summary>
        /// The project last reported by the list box selection, or null; SelectedProject and the OK
        /// check read it.
        /// </summary>
        private Project selectedProject;
        /// <summary>
        /// The list bound to the list box: the full Projects list itself, a filtered list, or an
        /// empty list when nothing matches.
        /// </summary>
        private List<Project> currentDataSource;

        public int SelectedProject
        {
            get
            {
                // FormClosing ensures a selection only when the dialog closes with OK, so read
                // this after an OK result.
                return selectedProject.ID;
            }
        }

        public List<Project> Projects
        {
            get
            {
                return projects;
            }
        }

        private readonly List<Project> projects = new List<Project>();

        /// <summary>
        /// Set only in the constructor when projectID matches an entry; OnShow then selects row
        /// setSelectedItem.
        /// </summary>
        private readonly bool setSelected;
        private readonly int setSelectedItem;
        /// <summary>
        /// Re-entrancy guard that is true while one handler changes the other control, so the text
        /// box and list box handlers do not trigger each other.
        /// </summary>
        private bool callback;

        public ProjectsDialog()
        {
            Program.UpdateDialogRightToLeftAlignment(this);

            InitializeComponent();
        }

        /// <summary>
        /// The projects dictionary maps ID to display text and is listed in its enumeration order;
        /// noProjectOption 1 puts the no-project entry first.
        /// </summary>
        public ProjectsDialog(Dictionary<int, string> projects, int projectID, int noProjectOption)
        {
            Program.UpdateDialogRightToLeftAlignment(this);

            InitializeComponent();

            //Add "No Project" option at the beginning
            if (noProjectOption == 1)
            {
                Project noProject = new Project(0, Resource.ResourceManager.GetString("NoProjectString"));
                this.projects.Add(noProject);
                if (projectID == 0)
                {
                    this.setSelected = true;
                    this.setSelectedItem = 0;
                }
            }

            foreach (int id in projects.Keys)
            {
                Project p = new Project(id, projects[id]);
                this.projects.Add(p);
                if (id == projectID)
                {
                    //-1 -- we want indexes starting from 0
                    int index = Projects.Count;
                    // Count after adding is one past the new item's index and already includes the
                    // no-project entry. For example, with that entry and {5: A, 7: B}, projectID 7
                    // gives Count 3 and selected index 2.
                    if (index > 0)
                    {
                        this.setSelected = true;
                        this.setSelectedItem = index - 1;
                    }
                }
            }
            // Starts bound to the full list itself, not a copy.
            currentDataSource = Projects;
            projectsListBox.DataSource = currentDataSource;
            projectsListBox.DisplayMember = "Text";
        }

        public static void SuspendDrawing(Control control)
        {
            // Sent through DefWndProc straight to the control's native window, so the control
            // stops repainting until ResumeDrawing.
            Message msgSuspendUpdate = Message.Create(control.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgSuspendUpdate);
        }

        public static void ResumeDrawing(Control control)
        {
            IntPtr wparam = new IntPtr(1);
            Message msgResumeUpdate = Message.Create(control.Handle, WM_SETREDRAW, wparam, IntPtr.Zero);

            NativeWindow window = NativeWindow.FromHandle(control.Handle);
            window.DefWndProc(ref msgResumeUpdate);

            // wParam 1 turns painting back on, but changes made while it was off appear only once
            // the control is invalidated.
            control.Invalidate();
        }

        //Update datasource in projectsListBox when the currentDataSource is modified
        private void UpdateDataSource()
        {
            // Refreshing the CurrencyManager makes the list box re-read its items, including when
            // the same list instance (Projects) is assigned again.
            projectsListBox.DataSource = currentDataSource;
            ((CurrencyManager)projectsListBox.BindingContext[currentDataSource]).Refresh();
        }

        //Callback when listbox item is changed, meaning people are using mouse/arrows
        private void projectsListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // No ValueMember is set, so SelectedValue is the bound Project itself, or null when
            // nothing is selected.
            Project selectedItem = (Project)projectsListBox.SelectedValue;
            // Recorded even while callback is set, so selections made by the text filter or by
            // OnShow still count as the chosen project.
            selectedProject = selectedItem;

            if (!callback)
            {
                // Copies the picked project's name into the text box while callback is true, so
                // the resulting TextChanged does not refilter the list.
                callback = true;
                if (selectedItem != null)
                projectTextBox.Text = selectedItem.Text;
                else
                projectTextBox.Text = "";
                callback = false;
            }
        }

        //Callback when textbox changed, meaning people are typing/deleting
        private void projectTextBox_TextChanged(object sender, EventArgs e)
        {
            if (!callback)
            {
                // Drawing stays off for the whole rebind, and callback keeps the selection changes
                // below from rewriting the text being typed.
                SuspendDrawing(projectsListBox);
                callback = true;
                
                try
                {
                    if (projectsListBox.Items.Count > 0) 
                    {
                        // Clears the first row's selection before the data source changes.
                        projectsListBox.SetSelected(0, false);
                    }
                    // Empty text restores the full list with no row selected.
                    if (projectTextBox.Text.Length == 0)
                    {
                        currentDataSource = Projects;
                        UpdateDataSource();
                        if (projectsListBox.Items.Count > 0)
                        {
                            projectsListBox.SetSelected(0, false);
                        }
                    }
                    else
                    {
                        // Case-insensitive substring match; for example, "mar" keeps both
                        // "Marketing" and "Summary".
                        List<Project> filteredList = Projects.FindAll(ContainsSearchString);
                        if (filteredList.Count > 0)
                        {
                            currentDataSource = filteredList;
                            UpdateDataSource();
                            // Every filtered item matches, so this finds the first row; selecting
                            // it updates selectedProject through SelectedValueChanged.
                            int index = currentDataSource.FindIndex(ContainsSearchString);
                            if (index != -1)
                            {
                                projectsListBox.SetSelected(index, true);
                            }
                            else
                            {
                                projectsListBox.SetSelected(0, false);
                            }
                        }
                        else
                        {
                            // With no match, an empty list is bound so no project is shown.
                            currentDataSource = new List<Project>();
                            UpdateDataSource();
                            if (projectsListBox.Items.Count > 0)
                            {
                                projectsListBox.SetSelected(0, false);
                            }
                        }
                    }
                }
                catch (ArgumentOutOfRangeException)
                {
                }
                catch (IndexOutOfRangeException)
                {
                }

                // Also reached after the two caught index exceptions, so drawing comes back on and
                // the guard is cleared.
                ResumeDrawing(projectsListBox);
                callback = false;
            }
        }

        private bool ContainsSearchString(Project p)
        {
            // Compares lower-cased copies made with the current culture, so the test ignores case.
            return projectTextBox.Text.Length <= p.Text.Length && p.Text.ToLower().Contains(projectTextBox.Text.ToLower());
        }

        private void OnShow(object sender, EventArgs e)
        {
            Text = Resource.ResourceManager.GetString("SafeQProject");
            label1.Text = Resource.ResourceManager.GetString("ChooseProject");
            cancelButton.Text = Resource.ResourceManager.GetString("Cancel");
            okButton.Text = Resource.ResourceManager.GetString("OK");

            // Focus goes to the text box so the user can start typing at once.
            projectTextBox.Focus();
            if (projectsListBox.Items.Count > 0)
            {
                projectsListBox.SetSelected(0, false);
            }

            //Select item if set
            if (setSelected)
            {
                // With callback set, the preselection records selectedProject without copying its
                // name into the text box, which would filter the list.
                callback = true;
                projectsListBox.SetSelected(setSelectedItem, true);
                callback = false;
            }

            // Brings the dialog in front of other applications' windows.
            Program.MySetForegroundWindow(Handle);

            TopMost = true;
        }

        //If OK was clicked, check if a project was selected. Returns if project was selected, otherwise forces the window to stay open.
        private void ProjectsDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // OK, from the button or from Enter as AcceptButton, with no selection shows an error
            // and cancels the close so the user can still choose.
            if (DialogResult == DialogResult.OK && selectedProject == null)
            {
                Program.MessageBoxShow(this, Resource.ResourceManager.GetString("NoProjectSelected"), Resource.ResourceManager.GetString("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectsDialog));
            this.okButton = new System.Windows.Forms.Button();
            this.cancelButton = new System.Windows.Forms.Button();
            this.projectTextBox = new System.Windows.Forms.TextBox();
            this.projectsListBox = new System.Windows.Forms.ListBox();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // okButton
            // 
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.UseVisualStyleBackColor = true;
            // 
            // projectTextBox
            // 
            resources.ApplyResources(this.projectTextBox, "projectTextBox");
            this.projectTextBox.Name = "projectTextBox";
            this.projectTextBox.TextChanged += new System.EventHandler(this.projectTextBox_TextChanged);
            // 
            // projectsListBox
            // 
            this.projectsListBox.FormattingEnabled = true;
            resources.ApplyResources(this.projectsListBox, "projectsListBox");
            this.projectsListBox.Name = "projectsListBox";
            this.projectsListBox.SelectedValueChanged += new System.EventHandler(this.projectsListBox_SelectedValueChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // ProjectsDialog
            // 
            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.projectsListBox);
            this.Controls.Add(this.projectTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "ProjectsDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProjectsDialog_FormClosing);
            this.Shown += new System.EventHandler(this.OnShow);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
