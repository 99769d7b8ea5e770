#pragma warning disable 1591

namespace SolvoMex
{
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Data;
    using Avalonia.Media;
    using Avalonia.Styling;
    using Avalonia.Layout;
    using Avalonia.Animation.Easings;
    using Avalonia.Controls.Utils;
    using Avalonia.Animation;
    using Avalonia.Data.Converters;

    public class LoadingBox: 
        UserControl
    {
        public LoadingBox()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Loads the XAML resource tied to this class onto this same instance.
        /// </summary>
        private void InitializeComponent()
        {
            global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
        }
    }
}

#pragma warning restore 1591
