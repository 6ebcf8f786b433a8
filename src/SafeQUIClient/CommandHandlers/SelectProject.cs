/*
 * Builds a project-picker command from request entries and returns the chosen project id. Each
 * entry is classified by key prefix in the dictionary's enumeration order, and only a confirmed
 * dialog yields a "projectId" result.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;
using SafeQUIClient.Dialogs;

namespace SafeQUIClient.CommandHandlers
{
    public class SelectProject : CommandHandler
    {
        protected override Command CreateCommand(Dictionary<string, string> parameters)
        {
            Dictionary<int, string> projects = new Dictionary<int, string>();

            // These defaults apply when the "ProjectID" or "NoProjectOption" entries are absent:
            // preselected id 0 and noProjectOption 1.
            int id = 0, noProjectOption = 1;

            foreach (var key in parameters.Keys)
            {
                if (key.StartsWith("project"))
                {
                    // Values take the form id#name#detail: for "12#Alpha#A1" the id is 12 and the
                    // label is "Alpha (A1)". Fewer than three parts or a non-numeric id throws.
                    string[] parts = parameters[key].Split('#');

                    int projectId = Int32.Parse(parts[0]);

                    // For a repeated id, the first entry enumerated wins.
                    if (projects.ContainsKey(projectId))
                        continue;

                    string projectName = string.Format("{0} ({1})", parts[1], parts[2]);
                    projects.Add(projectId, projectName);
                }

                // Prefix tests are case-sensitive, so "ProjectID" keys never match the lowercase
                // "project" branch. If several keys match, the last one enumerated sets the value.
                if (key.StartsWith("ProjectID"))
                {
                    id = Int32.Parse(parameters[key]);
                }

                if (key.StartsWith("NoProjectOption"))
                {
                    noProjectOption = Int32.Parse(parameters[key]);
                }
            }

            return new SafeQUIClient.Commands.SelectProject(projects, id, noProjectOption);
        }

        public override Dictionary<string, string> GetResultParameters(Command command)
        {
            SafeQUIClient.Commands.SelectProject selectProject = (SafeQUIClient.Commands.SelectProject)command;
            CheckResult(selectProject.Result);

            Dictionary<string, string> result = new Dictionary<string, string>();
            result["projectId"] = selectProject.ProjectId.ToString();

            return result;
        }
    }
}
