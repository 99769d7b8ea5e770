/*
 * Base user control for module information tab pages that loads its own XAML when constructed.
 */
using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SolvoMex.UserControls
{
    [Serializable]
    public class ModuleInfomationTabPageBase : UserControl
    {
        public ModuleInfomationTabPageBase()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        
    }
}
