/*
 * Enumerations shared by the controls. CustomMessageBoxButton and CustomMessageBoxImage configure
 * CustomMessageBox.Show, and CustomMessageBoxResult is its return type. GuiSkinColor selects a
 * theme file. MessageType, which has no access modifier and so stays internal, selects the section
 * of the language resource that the dialogs read their captions from.
 */
namespace Norrano.UserControls
{
    public enum CustomFileDialogResult
    {
        Yes,
        No,
        Ok,
        Cancel,
        Close
    }

    public enum CustomMessageBoxButton
    {
        YesNo,
        YesNoCancel,
        OKCancel,
        OKClose,
        OK,
        Close
    }

    public enum CustomMessageBoxImage
    {
        Information,
        Question,
        Error,
        OK,
        Alert,
        Default
    }

    public enum CustomMessageBoxResult
    {
        Yes,
        No,
        Ok,
        Cancel,
        Close
    }

    public enum GuiSkinColor
    {
        Blue,
        Orange,
        Green,
        Red
    }

    enum MessageType
    {
        Notifications,
        Errors,
        Miscellany
    }

    public enum ProjectName
    {
        None,
        VeldeNo,
        FlashBios,
        SystemInformationViewer
    }

    public enum MotherboardProductType
    {
        Standard,
        Gaming,
        Overclock
    }
}
