// ViewModel and [DependencyOn] (MathCore.ViewModels) are used by the view models without a using
// directive of their own.
global using MathCore.ViewModels;
