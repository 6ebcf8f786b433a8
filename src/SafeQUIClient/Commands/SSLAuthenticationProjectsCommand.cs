/*
 * Wraps a ProjectsDialog. The project map, the default id and noProjectOption are handed to the
 * dialog as given, and on OK the dialog's SelectedProject becomes ProjectId.
 */
using System;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;
using System.Windows.Forms;
using System.Collections.Generic;

namespace SafeQUIClient.Commands
{
    /// <summary>
    /// Lets the user pick a project. defaultProjectId is the starting selection passed to the dialog,
    /// and projectId is the one the user picked.
    /// </summary>
    public class SSLAuthenticationProjectsCommand : ICommand
    {
        private CommandResult result;
        private int projectId;
        private ProjectsDialog receiver;
        /// <summary>
        /// The map is held by reference and passed to each new dialog as it is; it is not copied
        /// here.
        /// </summary>
        private Dictionary<int, string> projects;
        private int defaultProjectId;
        private int noProjectOption;
        public int ProjectId
        {
            get { return projectId; }
        }

        public SSLAuthenticationProjectsCommand(Dictionary<int, string> projects, int defaultProjectId, int noProjectOption)
        {
            this.projects  = projects;
            this.defaultProjectId = defaultProjectId;
            this.noProjectOption = noProjectOption;
        }
        public bool CanUndo
        {
            get { return false; }
        }

        public void Execute()
        {
            receiver = new ProjectsDialog(projects, defaultProjectId, noProjectOption);
            DialogResult dialogResult = receiver.ShowDialog();
            // On Cancel or any other close, ProjectId keeps its previous value, which for a new
            // command is 0 and not defaultProjectId.
            if (dialogResult == DialogResult.OK)
            { 
                projectId = receiver.SelectedProject;
                result = CommandResult.OK;
            }
            else
            {
                result = CommandResult.Cancel;
            }
            // The dialog is disposed only after SelectedProject has been read.
            receiver.Dispose();

        }

        public CommandResult Result
        {
            get { return result; }
        }

        public void Undo()
        {
            throw new NotImplementedException();
        }
    }
}
