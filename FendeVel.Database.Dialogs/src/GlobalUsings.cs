// Project-wide using (issue 11): ConnectionInfo.cs takes ViewModel, DependencyOn and AffectsThe
// from MathCore.ViewModels without a using of its own.
global using MathCore.ViewModels;
