/*
 * A ContextMenu that carries a Guid dependency property, which defaults to Guid.Empty. On each
 * load it applies the ContextMenu style from resources, has PerseusMenuProcessor process the menu,
 * then raises MenuFullyInitialized. On unload it asks PerseusMenuProcessor to undo that
 * processing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Maps.Plugins.Views.Controls
{
    public class PerseusContextMenu : ContextMenu
    {
        #region Fields (1)

        public static readonly DependencyProperty GuidProperty = DependencyProperty.Register(
            "Guid",
            typeof(Guid),
            typeof(PerseusContextMenu),
            new FrameworkPropertyMetadata( Guid.Empty )
        );

        #endregion Fields

        #region Constructors (1)

        public PerseusContextMenu()
        {
            Loaded += this.PerseusContextMenu_Loaded;
            Unloaded += this.PerseusContextMenu_Unloaded;
        }

        #endregion Constructors

        #region Delegates and Events (1)

        // Events (1) 

        public event EventHandler MenuFullyInitialized;

        #endregion Delegates and Events

        #region Properties (1)

        public Guid Guid
        {
            get
            {
                return (Guid)this.GetValue( GuidProperty );
            }
            set
            {
                this.SetValue( GuidProperty, value );
            }
        }

        #endregion Properties

        #region Methods (2)

        // Private Methods (2) 

        private void PerseusContextMenu_Loaded( object sender, RoutedEventArgs e )
        {
            // FindResource throws when no resource is keyed by the ContextMenu type, so the null
            // check only covers a key that resolves to null.
            Style style = (Style)this.FindResource( typeof(ContextMenu) );
            if ( style != null )
            {
                this.Style = style;
            }
            PerseusMenuProcessor.ProcessMenu( this );
            // Subscribers hear this only after processing has finished, and again on every later
            // load.
            MenuFullyInitialized?.Invoke( this, EventArgs.Empty );
        }

        private void PerseusContextMenu_Unloaded( object sender, RoutedEventArgs e )
        {
            PerseusMenuProcessor.UnprocessMenu( this );
        }

        #endregion Methods
    }
}
