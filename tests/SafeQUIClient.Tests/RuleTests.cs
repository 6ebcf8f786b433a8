/*
 * Checks the rules that request handling rests on. The message parser must round-trip escapes,
 * message types and framing. Dialog tests send a command through the Ui helper on a thread of its
 * own, wait for the dialog, press a button and then check the reply. The command handler's private
 * GetTimeout is reached by reflection, and PipeAccessRule is checked for how it adds or drops
 * Synchronize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;
using SafeQUIClient.Dialogs;
using SafeQUIClient.NamedPipes.Security;
using SafeQUIClient.Parsers;
using Xunit;
using Message = SafeQUIClient.Parsers.Message;

namespace SafeQUIClient.Tests
{
    /// <summary>
    /// The rules and error paths that the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void ParserRoundTripsEscapesTypesAndFraming()
        {
            var parser = new SafeQUnicodeParser();
            // Both key and value contain ; = # and %, which must be escaped to round-trip, and the
            // second pair checks that more than one entry is framed.
            var contents = new Dictionary<string, string> { { "a;b=c#d%e", "v;w=x#y%z" }, { "last", "1" } };

            byte[] bytes = parser.GetBytesFromMessage(new Message("Test", MessageType.Response, new Dictionary<string, string>(contents)));
            // Messages are UTF-16 (Encoding.Unicode) and end with a newline followed by NUL.
            Assert.EndsWith("\n\0", Encoding.Unicode.GetString(bytes));
            Message back = parser.GetMessageFromBytes(bytes);
            Assert.Equal(MessageType.Response, back.Type);
            Assert.Equal("Test", back.Name);
            Assert.Equal(contents, back.MessageContents);

            bytes = parser.GetBytesFromMessage(new Message("Test", MessageType.Error, new Dictionary<string, string>()));
            Assert.Equal(MessageType.Error, parser.GetMessageFromBytes(bytes).Type);

            // In this hand-built message the value keeps its own = and &, so a pair is split at
            // its first = only and the rest stays in the value.
            Message raw = parser.GetMessageFromBytes(Encoding.Unicode.GetBytes("SafeQClient 1.0;COMMAND OpenWeb;link=http://h/p?a=1&b=2\n\0"));
            Assert.Equal(MessageType.Command, raw.Type);
            Assert.Equal("http://h/p?a=1&b=2", raw.MessageContents["link"]);
        }

        [Fact]
        public void SelectProjectParsesProjectsOnceEachAndCanLeaveOutNoProject()
        {
            // Projects are id#text#code, and project2 repeats id 5, so only the first project with
            // that id is listed; its text shows as "Alpha (A)".
            var request = Ui.Send("SelectProject", "project1=5#Alpha#A", "project2=5#Again#X", "project3=7#Beta#B", "NoProjectOption=0");
            var dialog = (ProjectsDialog)Ui.WaitFor("ProjectsDialog");
            Assert.Equal(new[] { "5 Alpha (A)", "7 Beta (B)" }, Ui.On(dialog, () => dialog.Projects.Select(p => p.ID + " " + p.Text).ToArray()));
            Ui.Press(dialog, b => b.DialogResult == DialogResult.Cancel);

            Assert.Equal(MessageType.Error, request.Reply().Type);
        }

        [Fact]
        public void ProjectsDialogOpensWithNoProjectToList()
        {
            // With no projects at all the dialog still opens, and cancelling it replies with
            // result 4.
            var request = Ui.Send("SelectProject", "NoProjectOption=0");
            Form dialog = Ui.WaitFor("ProjectsDialog");
            Ui.Press(dialog, b => b.DialogResult == DialogResult.Cancel);

            Assert.Equal("4", request.Reply().MessageContents["result"]);
        }

        [Fact]
        public void ProjectsDialogFiltersAsTypedAndRefusesOkWithoutAProject()
        {
            var request = Ui.Send("SelectProject", "project1=5#Alpha#A", "project2=7#Beta#B", "project3=9#Gamma#G", "NoProjectOption=0");
            Form dialog = Ui.WaitFor("ProjectsDialog");
            // OK with no project selected must show a message box and leave the dialog open.
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);
            Form box = Ui.WaitFor("MessageBoxForm");
            Assert.Equal("Please select a project.", Ui.MessageBoxText(box));
            Ui.Press(box, b => b.Text.Replace("&", "") == "OK");
            // The half-second pause gives the request thread time in which it could have returned,
            // so Done being false shows that OK was refused.
            System.Threading.Thread.Sleep(500);
            Assert.False(request.Done);
            Assert.True(Ui.On(dialog, () => dialog.Visible));

            // Only Beta contains "et" in any case, so the filter matches a substring and ignores
            // case.
            Ui.On(dialog, () => Ui.All<TextBox>(dialog).Single().Text = "ET");
            ListBox list = Ui.On(dialog, () => Ui.All<ListBox>(dialog).Single());
            Assert.Equal(new[] { "Beta (B)" }, Ui.On(dialog, () => list.Items.Cast<ProjectsDialog.Project>().Select(p => p.Text).ToArray()));
            // The one item left after filtering is already selected, so the next OK succeeds and
            // replies with projectId 7.
            Assert.Equal(0, Ui.On(dialog, () => list.SelectedIndex));
            Ui.Press(dialog, b => b.DialogResult == DialogResult.OK);

            Assert.Equal("7", request.Reply().MessageContents["projectId"]);
        }

        [Fact]
        public void PriceLinesMakeRowsOfTwoWithoutColourAndThreeWithIt()
        {
            foreach (string color in new[] { "0", "1" })
            {
                // The six values are laid out in order, two per row without colour and three per
                // row with it, giving 3 rows and 2 rows; the trailing newline adds no empty row.
                var request = Ui.Send("ShowPriceEstimation", "PriceValues=Printer A\n1.00\n2.00\nPrinter B\n3.00\n4.00\n", "Color=" + color);
                Form dialog = Ui.WaitFor("PriceEstimationDialog");
                string[] rows = Ui.On(dialog, () => Ui.All<ListView>(dialog).Single().Items.Cast<ListViewItem>()
                    .Select(item => string.Join("|", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
                if (color == "0")
                    Assert.Equal(new[] { "Printer A|1.00", "2.00|Printer B", "3.00|4.00" }, rows);
                else
                    Assert.Equal(new[] { "Printer A|1.00|2.00", "Printer B|3.00|4.00" }, rows);
                Ui.Press(dialog, b => b.DialogResult == DialogResult.Cancel);
                Assert.Equal("4", request.Reply().MessageContents["result"]);
            }
        }

        [Fact]
        public void TimeoutIsSixtySecondsUnlessAWholeNumberIsGiven()
        {
            // GetTimeout is a private instance method on CommandHandler, so it is invoked by
            // reflection through an AuthenticateCard instance.
            MethodInfo getTimeout = typeof(CommandHandlers.CommandHandler).GetMethod("GetTimeout", BindingFlags.NonPublic | BindingFlags.Instance);
            Func<Dictionary<string, string>, TimeSpan> timeout = parameters => (TimeSpan)getTimeout.Invoke(new CommandHandlers.AuthenticateCard(), new object[] { parameters });

            // A missing key and a value that is not a whole number, such as "soon", both fall back
            // to 60 seconds, while "90" is taken as seconds.
            Assert.Equal(TimeSpan.FromSeconds(60), timeout(new Dictionary<string, string>()));
            Assert.Equal(TimeSpan.FromSeconds(60), timeout(new Dictionary<string, string> { { "timeout", "soon" } }));
            Assert.Equal(TimeSpan.FromSeconds(90), timeout(new Dictionary<string, string> { { "timeout", "90" } }));
        }

        [Fact]
        public void AccessRulesAddOrDropSynchronize()
        {
            var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);

            // An Allow rule gains Synchronize and a Deny rule loses it, except FullControl, which
            // is kept whole.
            Assert.Equal(PipeRights.ReadData | PipeRights.Synchronize, new PipeAccessRule(everyone, PipeRights.ReadData, AccessControlType.Allow).PipeAccessRights);
            Assert.Equal(PipeRights.ReadData, new PipeAccessRule(everyone, PipeRights.ReadData | PipeRights.Synchronize, AccessControlType.Deny).PipeAccessRights);
            Assert.Equal(PipeRights.FullControl, new PipeAccessRule(everyone, PipeRights.FullControl, AccessControlType.Deny).PipeAccessRights);
            Assert.Throws<ArgumentOutOfRangeException>(() => new PipeAccessRule(everyone, (PipeRights)0x200000, AccessControlType.Allow));

            // A Deny rule is stored without Synchronize, and is still found when asked for with it.
            // (RemoveAccessRule takes the same path, but Mono's CommonObjectSecurity does not
            // implement removing a rule's rights, so only the specific removal runs here.)
            var security = new NamedPipeSecurity();
            security.AddAccessRule(new PipeAccessRule(everyone, PipeRights.WriteData, AccessControlType.Deny));
            var withSynchronize = new PipeAccessRule(everyone, (int)(PipeRights.WriteData | PipeRights.Synchronize), false, InheritanceFlags.None, PropagationFlags.None, AccessControlType.Deny);
            security.RemoveAccessRuleSpecific(withSynchronize);
            // GetAccessRules(true, true, …) returns both explicit and inherited rules, so an empty
            // result means no rule of any kind is left.
            Assert.Empty(security.GetAccessRules(true, true, typeof(SecurityIdentifier)));
        }
    }
}
