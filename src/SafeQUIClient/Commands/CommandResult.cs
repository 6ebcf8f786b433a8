/*
 * Outcomes a command can report; None, zero, is the default value.
 */
namespace SafeQUIClient.Commands
{
    public enum CommandResult
    {
        None = 0,
        OK = 1,
        Yes = 2,
        No = 3,
        Cancel = 4,
        BW = 5,
        Color = 6,
        B1 = 7,
        B2 = 8,
        B3 = 9
    }
}
