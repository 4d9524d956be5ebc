using System;
using System.Windows;
using System.Windows.Input;

namespace Norrano.UserControls
{
    /// <summary>
    /// What CustomMessageBox shows: its texts, the buttons of the button option, and the command
    /// the buttons run, which stores the answer in the box's Result and closes it.
    /// </summary>
    internal class MessageBoxViewModel
    {
        private readonly CustomMessageBox m_messageBox;

        public MessageBoxViewModel(CustomMessageBox messageBox, string title, string message, string details,
            CustomMessageBoxButton buttonOption, CustomMessageBoxImage image)
        {
            m_messageBox = messageBox;
            Title = title;
            Message = message;
            Details = details;
            Image = image;

            YesVisibility = ToVisibility(buttonOption == CustomMessageBoxButton.YesNo || buttonOption == CustomMessageBoxButton.YesNoCancel);
            NoVisibility = YesVisibility;
            OkVisibility = ToVisibility(buttonOption == CustomMessageBoxButton.OK || buttonOption == CustomMessageBoxButton.OKCancel || buttonOption == CustomMessageBoxButton.OKClose);
            CancelVisibility = ToVisibility(buttonOption == CustomMessageBoxButton.YesNoCancel || buttonOption == CustomMessageBoxButton.OKCancel);
            CloseVisibility = ToVisibility(buttonOption == CustomMessageBoxButton.OKClose || buttonOption == CustomMessageBoxButton.Close);
            DetailsVisibility = ToVisibility(!string.IsNullOrEmpty(details));

            AnswerCommand = new AnswerCommandImpl(this);
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string Details { get; private set; }
        public CustomMessageBoxImage Image { get; private set; }

        public Visibility YesVisibility { get; private set; }
        public Visibility NoVisibility { get; private set; }
        public Visibility OkVisibility { get; private set; }
        public Visibility CancelVisibility { get; private set; }
        public Visibility CloseVisibility { get; private set; }
        public Visibility DetailsVisibility { get; private set; }

        /// <summary>
        /// Takes the CustomMessageBoxResult of the pressed button as its parameter.
        /// </summary>
        public ICommand AnswerCommand { get; private set; }

        private static Visibility ToVisibility(bool visible)
        {
            return visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private sealed class AnswerCommandImpl : ICommand
        {
            private readonly MessageBoxViewModel m_owner;

            public AnswerCommandImpl(MessageBoxViewModel owner)
            {
                m_owner = owner;
            }

            public event EventHandler CanExecuteChanged
            {
                add { }
                remove { }
            }

            public bool CanExecute(object parameter)
            {
                return parameter is CustomMessageBoxResult;
            }

            public void Execute(object parameter)
            {
                m_owner.m_messageBox.Result = (CustomMessageBoxResult)parameter;
                m_owner.m_messageBox.Close();
            }
        }
    }
}
