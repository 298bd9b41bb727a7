// Stand-in assembly attribute: the default templates of the UnifiedUI.Theme stand-in's controls lie in Themes/Generic.xaml.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
