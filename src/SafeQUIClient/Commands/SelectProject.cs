/*
 * Shows a modal project picker built from an id-to-label map, a preselected id and a no-project
 * setting, and keeps the chosen id. ProjectId holds the preselection until Execute and is replaced
 * by the dialog's selection only on OK, so a cancel leaves the preselected id in place.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.Commands
{
    public class SelectProject : Command
    {
        private CommandResult result;
        /// <summary>
        /// The map is kept by reference, not copied.
        /// </summary>
        readonly Dictionary<int, string> projects;
        int projectId;
        readonly int noProjectOption;

        public override CommandResult Result
        {
            get { return this.result; }
        }
        public int ProjectId
        {
            get { return this.projectId; }
            set { this.projectId = value; }
        }

        public SelectProject(Dictionary<int, string> projects, int projectId, int noProjectOption)
        {
            this.projects = projects;
            this.ProjectId = projectId;
            this.noProjectOption = noProjectOption;
        }

        public override void Execute()
        {
            using (ProjectsDialog form = new ProjectsDialog(this.projects, this.ProjectId, this.noProjectOption))
            {
                DialogResult dialogResult = form.ShowDialog();

                this.result = ConvertFromDialogToCommandResult(dialogResult);
                if (this.result == CommandResult.OK)
                {
                    this.ProjectId = form.SelectedProject;
                }
            }
        }
    }
}
