/*
 * Builds an SSLAuthenticationProjectsCommand from project entries, a default project id and a
 * no-project option, and after an OK run returns the selected ProjectId as text under "projectId".
 * Each key starting with "project" carries one "#"-separated entry. Validate accepts any map, and
 * a non-OK result makes GetResultParameters throw.
 */
using System;
using System.Collections.Generic;
using SafeQUIClient.Commands;

namespace CommandHandlers
{
    public class SSLAuthenticationProjectsCommandHandler : SafeQCommandHandler
    {
        public override Dictionary<string, string> GetResultParameters(ICommand command)
        {
            SSLAuthenticationProjectsCommand sslAuthCommand = (SSLAuthenticationProjectsCommand)command;
            if (sslAuthCommand.Result != CommandResult.OK)
            {
                throw new ApplicationException("Command not executed with result OK");
            }

            var result = new Dictionary<String, String>();

            result["projectId"] = sslAuthCommand.ProjectId.ToString();
            return result;
        }

        protected override ICommand PopulateCommand(Dictionary<string, string> parameters)
        {
            Dictionary<int, String> projects = new Dictionary<int, string>();
            int defaultProjectId = 0;
            int noProjectOption = 1;
            foreach (String key in parameters.Keys)
            {
                if (key.StartsWith("project"))
                {
                    String p = parameters[key];
                    // An entry such as "12#Print#A1" becomes id 12 with display text "Print (A1)".
                    // Fewer than three parts throws IndexOutOfRangeException, and a non-numeric id
                    // throws FormatException.
                    String[] split = p.Split('#');
                    int projectId = int.Parse(split[0]);
                    // If two keys carry the same id, only the first one enumerated is kept.
                    if(projects.ContainsKey(projectId))
                        continue;  //already added
                    projects.Add(projectId, String.Format("{0} ({1})",split[1], split[2]));
                }
                // StartsWith is case-sensitive, so "ProjectID" is not caught by the "project" test
                // above. If several keys match here, the last one enumerated wins.
                if (key.StartsWith("ProjectID"))
                    defaultProjectId = int.Parse(parameters[key]);
                if (key.StartsWith("NoProjectOption"))
                    noProjectOption = int.Parse(parameters[key]);
            }
            return new SSLAuthenticationProjectsCommand(projects, defaultProjectId, noProjectOption);
        }

        public override bool Validate(Dictionary<string, string> parameters)
        {
            return true;
        }
    }

}
