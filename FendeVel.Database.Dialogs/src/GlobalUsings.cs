// Project-wide using: ConnectionInfo.cs takes ViewModel, DependencyOn and AffectsThe
// from MathCore.ViewModels without a using of its own.
global using MathCore.ViewModels;
