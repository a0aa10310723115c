// Stand-in for the utility library's RelayCommand: a command over an execute and a can-execute
// delegate, carrying the caption, icon and button images that command buttons show.
using System;
using System.Windows.Input;
using System.Windows.Media;

namespace Cyrofen.Utilities
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> m_execute;
        private readonly Predicate<object> m_canExecute;
        private readonly bool m_isDynamic;

        // Held untyped so that a command loads without the presentation assemblies.
        private readonly object[] m_images = new object[4];

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : this(execute, canExecute, false)
        {
        }

        /// <summary>
        /// A dynamic command is re-queried whenever WPF's command manager suggests it.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute, bool isDynamic)
        {
            m_execute = execute;
            m_canExecute = canExecute;
            m_isDynamic = isDynamic;
        }

        public virtual string Text { get; set; }

        public string IconPath { get; set; }

        public ImageSource NormalImage
        {
            get { return (ImageSource)m_images[0]; }
            set { m_images[0] = value; }
        }

        public ImageSource MouseOverImage
        {
            get { return (ImageSource)m_images[1]; }
            set { m_images[1] = value; }
        }

        public ImageSource PressedImage
        {
            get { return (ImageSource)m_images[2]; }
            set { m_images[2] = value; }
        }

        public ImageSource DisabledImage
        {
            get { return (ImageSource)m_images[3]; }
            set { m_images[3] = value; }
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (m_isDynamic)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (m_isDynamic)
                    CommandManager.RequerySuggested -= value;
            }
        }

        public virtual bool CanExecute(object parameter)
        {
            return m_canExecute == null || m_canExecute(parameter);
        }

        public virtual void Execute(object parameter)
        {
            if (m_execute != null)
                m_execute(parameter);
        }
    }
}
