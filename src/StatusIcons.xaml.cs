namespace Connect
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows;

    using Cyrofen.Utilities;

    /// <summary>
    /// Interaction logic for StatusIcons.xaml.
    /// </summary>
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public class StatusIcons : UserControl, IDisposable, IComponentConnector
    {
        /// <summary>
        /// The root object for the user control.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Required for data binding.")]
        internal StatusIcons root;

        /// <summary>
        /// A <see langword="bool"/> indicating whether the <see cref="StatusIcons"/> has been initialized.
        /// </summary>
        private bool _contentLoaded;
        
        public StatusIcons()
        {
            AppBoxInfo.GetInstance();
            InitializeComponent();
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Content = null;
        }

        /// <summary>
        /// <see cref="StatusIcons"/> initializer. 
        /// </summary>
        [DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }

            _contentLoaded = true;
            var resourceLocater = new Uri("/Connect;component/ui/addressandsearch/statusicons.xaml", UriKind.Relative);
            Application.LoadComponent(this, resourceLocater);
        }

        /// <summary>
        /// Attaches events and names to compiled content.
        /// </summary>
        [DebuggerNonUserCode]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.root = ((StatusIcons)(target));
                    return;
            }

            this._contentLoaded = true;
        }
    }
}
