/*
 * Lets an object ask for a message dialog by raising an event.
 */
namespace Norrano.ControlHelper
{
    public delegate void MessageDialogEventHandler(object sender, MessageDialogEventArgs e);

    public interface IMetroDialog
    {
        event MessageDialogEventHandler ShowMessageDialog;
    }
}
