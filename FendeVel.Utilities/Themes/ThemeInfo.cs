using System.Windows;

// Generic.xaml of this assembly holds the default styles (CoordinateXYControl).
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
